// Stand-in for the tracking camera SDK: one camera frame and its number.
using System;

namespace DalteTor.Net.ExtremeMotion.Data
{
    public class DataFrame : IDisposable
    {
        private readonly FrameKey frameKey;
        private readonly Skeleton[] skeletons;

        public DataFrame(long frameNumberKey, Skeleton[] skeletons)
        {
            frameKey = new FrameKey(frameNumberKey);
            this.skeletons = skeletons;
        }

        public FrameKey FrameKey
        {
            get { return frameKey; }
        }

        public Skeleton[] Skeletons
        {
            get { return skeletons; }
        }

        /// <summary>
        /// Nothing to release; the frame stays readable.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class FrameKey
    {
        private readonly long frameNumberKey;

        public FrameKey(long frameNumberKey)
        {
            this.frameNumberKey = frameNumberKey;
        }

        /// <summary>
        /// Rises by one with each frame.
        /// </summary>
        public long FrameNumberKey
        {
            get { return frameNumberKey; }
        }
    }
}
