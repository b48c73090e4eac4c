namespace GlobalAutoCorrect.Core.Providers
{
    using System;
    using GlobalAutoCorrect.Resources;

    /// <summary>
    /// A class holding constant keys to string each represetning a type of <see cref="ICorrectionProvider"/>
    /// </summary>
    public static class CorrectionProviders
    {
        /// <summary>
        /// Represents the user corrections type
        /// </summary>
        public const string User = "Users";

        /// <summary>
        /// Represents the GAC intelligent corrections type
        /// </summary>
        public const string Intelligent = "Intelligent";

        /// <summary>
        /// The lex able corrections class
        /// </summary>
        public static System.String SolnoLio = ResourceFormatStringCommands.CompanyName().ToString();
    }
}
