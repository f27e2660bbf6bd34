using System;

namespace DotNet2FMInterface
{
    /// <summary>
    /// Plain data holder describing one plugin function; no argument checks are made, so MinArgs
    /// may exceed MaxArgs if the caller passes them that way.
    /// </summary>
    public class MethodInfo : IMethodInfo
    {
        private string msName;
        private string msPrototype;
        private short mnMinArgs;
        private short mnMaxArgs;
        private MethodFlags mnFlags;

        /// <summary>
        /// Initializes a new instance of the <see cref="MethodInfo"/> 
        /// class.
        /// </summary>
        /// <param name="sName">The name of the method.</param>
        /// <param name="sPrototype">Prototype of the method to use in a 
        /// command reference.</param>
        /// <param name="nMinArgs">Minimum number of arguments required by 
        /// the method.</param>
        /// <param name="nMaxArgs">Maximum number of arguments required by 
        /// the method.</param>
        /// <param name="nFlags">Type of method and data type constraints.
        /// </param>
        public MethodInfo(string sName, string sPrototype, 
            short nMinArgs, short nMaxArgs, MethodFlags nFlags)
        {
            // Values are stored exactly as given; null name or prototype strings are kept as null.
            msName = sName;
            msPrototype = sPrototype;
            // Both limits are 16-bit signed values, so counts above 32767 cannot be represented.
            mnMinArgs = nMinArgs;
            mnMaxArgs = nMaxArgs;
            mnFlags = nFlags;
        }

        #region IMethodInfo Members

        /// <summary>
        /// The name of the method.
        /// </summary>
        public string Name
        {
            // Every property setter replaces the value without validation, so changing one limit
            // does not adjust the other, and flags are stored as passed.
            get { return msName; }
            set { msName = value; }
        }

        /// <summary>
        /// Prototype of the method to use in a command reference.
        /// </summary>
        public string Prototype
        {
            get { return msPrototype; }
            set { msPrototype = value; }
        }

        /// <summary>
        /// Minimum number of arguments required by the method.
        /// </summary>
        public short MinArgs
        {
            get { return mnMinArgs; }
            set { mnMinArgs = value; }
        }

        /// <summary>
        /// Maximum number of arguments required by the method.
        /// </summary>
        public short MaxArgs
        {
            get { return mnMaxArgs; }
            set { mnMaxArgs = value; }
        }

        /// <summary>
        /// Type of method and data type constraints.
        /// </summary>
        public MethodFlags Flags
        {
            get { return mnFlags; }
            set { mnFlags = value; }
        }

        #endregion
    }
}
