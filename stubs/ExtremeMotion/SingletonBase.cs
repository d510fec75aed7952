// Stand-in for the tracking camera SDK: the SDK's lazy singleton base.
using System;

namespace DalteTor.Net.Patterns
{
    /// <summary>
    /// One instance per type, created on first use of Instance. The derived type may keep its
    /// constructor private.
    /// </summary>
    public abstract class SingletonBase<T> where T : SingletonBase<T>
    {
        private static T instance;

        protected SingletonBase()
        {
        }

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = (T)Activator.CreateInstance(typeof(T), true);
                }
                return instance;
            }
        }

        /// <summary>
        /// Forgets the instance, so the next Instance creates a new one.
        /// </summary>
        protected static void DropInstance()
        {
            instance = null;
        }
    }
}
