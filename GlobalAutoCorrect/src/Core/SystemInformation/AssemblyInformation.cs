/*
 * Reports the file version of the running assembly's file, and returns a fixed placeholder string
 * when that cannot be read.
 */
using System;
using System.Diagnostics;

namespace GlobalAutoCorrect.Core.SystemInformation
{
    class AssemblyInformation : IAssemblyInformation
    {
        public String VersionNumber()
        {
            try
            {
                return
                    FileVersionInfo.GetVersionInfo(
                        System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion;
            }
            catch (Exception)
            {
                // This is not a parsable version, so callers that build a Version from it will
                // throw.
                return "?.?.?.?";
            }
        }
    }
}
