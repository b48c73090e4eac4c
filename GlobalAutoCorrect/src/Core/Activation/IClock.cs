/*
 * Supplies the current time; Trial reads Now from it for each of its checks.
 */
using System;

namespace GlobalAutoCorrect.Core.Activation
{
    public interface IClock
    {
        DateTime Now { get; }

    }
}
