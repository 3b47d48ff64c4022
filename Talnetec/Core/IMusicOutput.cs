using System;

namespace Talnetec.Core
{
    public delegate void PullAudio(short[] buffer);

    /// <summary>
    /// This is an adapter class. This just initializes and shuts down a audio out buffer to the sound system.
    /// OpenAlTk, Directx, a win32 mmgr, pulseaudio, all share this basic interface.
    /// </summary>
    public interface IMusicOutput : IDisposable
    {
        int Volume { get; set; }
        bool Pause { get; set; }
        PullAudio PullAudio { get; set; }
        /// <summary>
        /// Number of Output channels of this musicOutput
        /// </summary>
        int Channels { get; set; }
    }
}
