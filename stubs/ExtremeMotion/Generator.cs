// Stand-in for the tracking camera SDK: the camera device (Generator).
using System;
using DalteTor.Net.ExtremeMotion.Api;
using DalteTor.Net.ExtremeMotion.Data;
using DalteTor.Net.Patterns;

namespace DalteTor.Net.ExtremeMotion
{
    /// <summary>
    /// The camera. Initialize opens it (or reports why not), Start lets frames through, and frames
    /// come only from Feed, which raises DataFrameReady at once on the caller's thread.
    /// </summary>
    public class Generator : SingletonBase<Generator>
    {
        private bool isInitialized;
        private bool isStarted;
        // Never reset for one instance, so handlers that drop old frame numbers keep working
        // across Shutdown and Initialize.
        private long frameNumber;

        public event EventHandler<DataFrameReadyEventArgs> DataFrameReady;

        /// <summary>
        /// While not Ok, Initialize returns this value and the camera stays closed. Set by a test;
        /// cleared by Reset.
        /// </summary>
        public static GeneratorResult SimulateFailure { get; set; }

        private Generator()
        {
        }

        public bool IsInitialized
        {
            get { return isInitialized; }
        }

        /// <summary>
        /// Opens the camera. Returns Ok, or Busy or NotFound when it fails.
        /// </summary>
        public GeneratorResult Initialize()
        {
            if (isInitialized)
            {
                return GeneratorResult.Ok;
            }
            if (SimulateFailure != GeneratorResult.Ok)
            {
                return SimulateFailure;
            }
            isInitialized = true;
            return GeneratorResult.Ok;
        }

        /// <summary>
        /// Starts at once. Does nothing if the camera is not initialized.
        /// </summary>
        public void Start()
        {
            if (isInitialized)
            {
                isStarted = true;
            }
        }

        public void Stop()
        {
            isStarted = false;
        }

        /// <summary>
        /// Stops and closes the camera. DataFrameReady handlers stay attached.
        /// </summary>
        public void Shutdown()
        {
            isStarted = false;
            isInitialized = false;
        }

        /// <summary>
        /// Delivers one camera frame holding the skeleton, numbered one above the previous frame.
        /// Returns the frame, or null (and raises nothing) while not started.
        /// </summary>
        public DataFrame Feed(Skeleton skeleton)
        {
            if (skeleton == null)
            {
                throw new ArgumentNullException("skeleton");
            }
            if (!isStarted)
            {
                return null;
            }

            DataFrame frame = new DataFrame(++frameNumber, new Skeleton[] { skeleton });
            EventHandler<DataFrameReadyEventArgs> handler = DataFrameReady;
            if (handler != null)
            {
                handler(this, new DataFrameReadyEventArgs(frame));
            }
            return frame;
        }

        /// <summary>
        /// For tests: drops the instance (and its handlers) and clears SimulateFailure.
        /// </summary>
        public static void Reset()
        {
            DropInstance();
            SimulateFailure = GeneratorResult.Ok;
        }
    }
}
