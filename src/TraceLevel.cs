namespace DotNet2FMInterface
{
	enum TraceLevel { Off = 0, Trace = 1, Verbose = 2}
}
