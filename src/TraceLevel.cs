/*
 * Internal tracing verbosity levels, ordered from Off (0) to Verbose (3).
 */
namespace DotNet2FMInterface
{
	enum TraceLevel { Off = 0, Error = 1, Trace = 2, Verbose = 3}
}
