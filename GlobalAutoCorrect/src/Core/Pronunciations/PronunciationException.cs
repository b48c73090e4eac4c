/*
 * Exception type for pronunciation failures, with the four standard constructors so it can carry a
 * message, wrap an inner exception and be rebuilt by runtime serialization.
 */
using System;
using System.Runtime.Serialization;

namespace GlobalAutoCorrect.Core.Pronunciations
{
    [Serializable]
    public class PronunciationException : Exception
    {
        public PronunciationException()
        {
        }

        public PronunciationException(string message) : base(message)
        {
        }

        public PronunciationException(string message, Exception inner) : base(message, inner)
        {
        }

        protected PronunciationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
