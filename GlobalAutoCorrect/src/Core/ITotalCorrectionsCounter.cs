/*
 * The current total of corrections, plus an event that carries the new int total.
 */
using System;

namespace GlobalAutoCorrect.Core
{
    public interface ITotalCorrectionsCounter
    {
        int TotalCorrections { get; }

        event Action<int> TotalCorrectionsChanged;
    }
}
