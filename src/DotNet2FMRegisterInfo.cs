/*
 * Keeps one shared RegisterInfo for the client product name and one for the server product name,
 * each created on first access. The software counts as registered when either of them is
 * registered.
 */
using calsaren.util;

namespace DotNet2FMInterface
{
	/// <summary>
	/// the registration if they want to register as a client or a server.
	/// </summary>
	internal class DotNet2FMRegisterInfo
	{
		static RegisterInfo mRegInfoClient = null;
		static RegisterInfo mRegInfoServer = null;

		private DotNet2FMRegisterInfo()
		{
		}
        
		internal static bool IsRegistered
		{
			// Reading this creates both instances if needed; the server is only checked when the
			// client is not registered.
			get {return RegInfoClient.IsRegistered || RegInfoServer.IsRegistered;}
		}
		internal static RegisterInfo RegInfoClient
		{
			get 
			{
				if (mRegInfoClient == null)
				{
					mRegInfoClient = new RegisterInfo("DotNet2FM Client");
				}
				return mRegInfoClient;
			}
		}
		internal static RegisterInfo RegInfoServer
		{
			get 
			{
				if (mRegInfoServer == null)
				{
					mRegInfoServer = new RegisterInfo("DotNet2FM Server");
				}
				return mRegInfoServer;
			}
		}
	}
}
