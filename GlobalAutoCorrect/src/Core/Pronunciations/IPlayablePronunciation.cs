/*
 * A disposable pronunciation that plays asynchronously and takes integer rate and volume changes.
 */
using System;
using System.Threading.Tasks;

namespace GlobalAutoCorrect.Core.Pronunciations
{
    public interface IPlayablePronunciation : IDisposable
    {
        Task Play();

        void UpdateRate(int newRate);

        void UpdateVolume(int newVolume);
    }
}
