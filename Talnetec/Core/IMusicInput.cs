namespace Talnetec.Core
{
    /// <summary>
    /// This is an adapter class that provides a common interface for all audio input types. Particularly
    /// it is important that the data buffer actually does return stereo audio data.
    /// </summary>
    public interface IMusicInput
    {
        bool Mono
        { get; set; }

        float Frequency
        { get; set; }

        float [] Buffer
        { get; }

        int BufferPos
        { get; }

        bool EndOfStream
        { get; }

        bool Paused
        { get; set; }

        float Position
        {
            get;
            set;
        }
        /// <summary>
        /// Loads the audio file
        /// </summary>
        /// <returns>
        /// The length of the file, with frequency adjusted in the src tick pitch as well. so the for the
        /// synth it is just the duration in seconds of the song
        /// </returns>
        float Load(string fileName);
        void Read(short[] buffer);
    }
}
