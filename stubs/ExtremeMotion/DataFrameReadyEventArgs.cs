// Stand-in for the tracking camera SDK: the argument of Generator.DataFrameReady.
using System;
using DalteTor.Net.ExtremeMotion.Data;

namespace DalteTor.Net.ExtremeMotion
{
    public class DataFrameReadyEventArgs : EventArgs
    {
        private readonly DataFrame frame;

        public DataFrameReadyEventArgs(DataFrame frame)
        {
            this.frame = frame;
        }

        /// <summary>
        /// Every handler gets the same frame; disposing it does not spoil it for the others.
        /// </summary>
        public DataFrame OpenFrame()
        {
            return frame;
        }
    }
}
