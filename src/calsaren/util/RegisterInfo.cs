using System;
using Microsoft.Win32;

namespace calsaren.util
{
	/// <summary>
	/// Handles encoding/decoding keys to obtain the registration status using principals proposed by Microsoft.
	/// </summary>
	public class RegisterInfo
	{
		string			msProductName;

		/// <param name="sProductName">
		/// this will be used in creating the registration key
		/// So make sure it is abstract, but also that is 
		/// not easy to understand, since the algorithm is
		/// public.
		/// </param>
		public RegisterInfo(string sProductName)
		{
			msProductName = sProductName;
		}

		public bool IsRegistered
		{
			// check the registration values exists in the registry
			get {return TestKey(RegToName, RegToCompany, RegToKey);}
		}
		/// <summary>
		/// Returns an empty string when the registry key or value is missing.
		/// </summary>
		public string RegToName
		{
			get
			{
				RegistryKey regKey;
				regKey = GetRegistryKey(false);
				if (regKey != null)
					return (string)regKey.GetValue("Name", "");
				else
					return "";
			}
		}
		public string RegToCompany
		{
			get
			{
				RegistryKey regKey;
				regKey = GetRegistryKey(false);
				if (regKey != null)
					return (string)regKey.GetValue("Company", "");
				else
					return "";
			}
		}

		public string RegToKey
		{
			get
			{
				RegistryKey regKey;
				regKey = GetRegistryKey(false);
				if (regKey != null)
					return (string)regKey.GetValue("Key", "");
				else
					return "";
			}
		}

		/// <summary>
		/// Writes only a key that passes TestKey, so a failed check leaves the registry untouched.
		/// </summary>
		public bool Register(string sName, string sCompany, string sKey)
		{
			if (TestKey(sName, sCompany, sKey))
			{
				RegistryKey regKey;
				regKey = GetRegistryKey(true);
				if (regKey == null)
				{
					System.Windows.Forms.MessageBox.Show("Not enought access privilege to register the software.");
					return false;
				}
				regKey.SetValue("Name",		sName);
				regKey.SetValue("Company",	sCompany);
				regKey.SetValue("Key",		sKey);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Blanks the values rather than deleting the key, so IsRegistered becomes false.
		/// </summary>
		public void Unregister()
		{
			RegistryKey regKey;
			regKey = GetRegistryKey(true);
			if (regKey == null)
			{
				System.Windows.Forms.MessageBox.Show("Not enought access privilege to register the software.");
				return;
			}

			regKey.SetValue("Name",		"");
			regKey.SetValue("Company",	"");
			regKey.SetValue("Key",		"");
		}

		//////////////////////
		// HELPER FUNCTIONS //
		//////////////////////

		private RegistryKey GetRegistryKey(bool bWritable)
		{
			string sKeyName = @"Software\calsaren\" + msProductName;

			RegistryKey regKey = null;
			// Creates the key first so that the writable open below can find it.
			if (bWritable)
			{
				regKey = Registry.LocalMachine.CreateSubKey(sKeyName);
			}

			regKey = Registry.LocalMachine.OpenSubKey(sKeyName, bWritable);

			return regKey;
		}

		/// <summary>
		/// Any exception, such as a null argument, makes the check return false.
		/// </summary>
		public bool TestKey(string sName, string sCompany, string sKey)
		{
			try
			{
				// Typical answers for memorized values
				if (sName.Length < 5 || sCompany.Length < 5 || msProductName.Length < 10)
					return false;

				// Generate the key and compare to the existing one
				string sGood = CreateKey(sName, sCompany).Replace("-", "");
				// Case and dashes are ignored, so a key typed as 5-character groups or in
				// lowercase still matches.
				sKey = sKey.ToUpper().Replace("-", "");
				// Both sides are 20 characters once dashes are removed: 10 encoded chars, each
				// followed by one pad char.
				if (sGood.Length == 0 || sKey.Length != sGood.Length)
					return false;
				// Only even positions are compared, because CreateKey fills odd positions with
				// random pad characters.
				for (int i = 0; i < sKey.Length; i+=2)
					if (sKey[i] != sGood[i]) 
						return false;
			} 
			catch (System.Exception)
			{
				return false;
			}
			// Made it through all the tests - must be valid
			return true;
		}

		public string CreateKey(string sName, string sCompany)
		{
			// Typical answers for memorized values
			if (sName.Length < 5 || sCompany.Length < 5 || msProductName.Length < 10)
				return "";

			// Combine all the trait values to form the (pre-hash, pre-encoded) Unique ID
			string sProductName = msProductName;	// scratch copy - will get destroyed in loop
			string sID = "";
			// Interleaves one character from each string per pass. With the minimum lengths 5, 5
			// and 10, sID is always at least 20 characters long.
			while (sName.Length > 0 || sCompany.Length > 0 || sProductName.Length > 0)
			{
				if (sName.Length > 0)
				{
					sID += sName[0];
					sName = sName.Substring(1);
				}
				if (sCompany.Length > 0)
				{
					sID += sCompany[0];
					sCompany = sCompany.Substring(1);
				}
				if (sProductName.Length > 0)
				{
					sID += sProductName[0];
					sProductName = sProductName.Substring(1);
				}
			}
        
			// Seeded per call, so pad characters differ between calls and two keys for the same
			// input differ at odd positions.
			System.Random random = new System.Random();
        
			// Create the encoder array of 36 characters (unchangeable! This array is essential to the algorithm and should never be changed)
			string Code36Array = "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        
			// Encode into base 36 (0..9 and A..Z)
			System.Text.StringBuilder sb = new System.Text.StringBuilder();	// Since we know the length of our string, StringBuilder gives us a speed boost on the appends.
			// Only the first 10 characters of sID are used, giving 20 output characters.
			for (int i = 0; (i < sID.Length && i < 10); i++)
			{
				char c = (char) (sID[i] + sID.Length - i + 4); // encoded char before fix
				if (Code36Array.IndexOf(c) == -1)
				{
					while (Code36Array.IndexOf(c) == -1)
						c++;
					// Also shifts the character by its position, so the same input character
					// encodes differently at different positions.
					c = (char) (c + (ushort) i);
				}
				sb.Append(c);	// Add encoded char
				sb.Append(Code36Array[random.Next(0, Code36Array.Length - 1)]);	// pad between chars with a random encoded char.  This is yet another filter
			}
			sID = sb.ToString().ToUpper();
			// For visual results, render string to 5-character groups
			for (int i = 5; i < sID.Length; sID = sID.Substring(0, i) + "-" + sID.Substring(i), i += 6) ;; // nothing to execute. Format only
			return sID;
		}
	}
}
