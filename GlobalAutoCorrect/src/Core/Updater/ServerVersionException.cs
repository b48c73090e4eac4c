/*
 * Raised when the update server returns no version text, and Update turns it into a daily retry.
 */
using System;

namespace GlobalAutoCorrect.Core.Updater
{
    class ServerVersionException : Exception
    {
        public ServerVersionException() : base() 
        {
            
        }
    }
}
