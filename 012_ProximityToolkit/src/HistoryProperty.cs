using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ProximityToolkit
{
    /// <summary>
    /// Property that keeps track of its past states up to a given depth. Values that drop out of the history are disposed if they are disposable.
    /// </summary>
    /// <typeparam name="T">The type of object to track history for.</typeparam>
    [Description("Maintains a history queue of type T.")]
    public class HistoryProperty<T>
    {
        /// <summary>
        /// The maximum number of historical values to store.
        /// </summary>
        private int depth = 10;

        /// <summary>
        /// The history.
        /// </summary>
        internal List<T> history = new List<T>();

        /// <summary>
        /// Constructs a new HistoryProperty.
        /// </summary>
        public HistoryProperty() { }

        /// <summary>
        /// Gets or sets the property value. Always returns the most recent property value set by this class.
        /// </summary>
        [Description("Gets or sets the current property value.")]
        public T Value { 
            get { 
                // Reading Value before anything has been set throws, because the list is then
                // empty and Count - 1 is -1.
                return history[history.Count - 1]; 
            }
            set { 
                history.Add(value);
                // Trimming after the add keeps the list at no more than depth entries, so the
                // value just set is the one that survives and the oldest frames are dropped first.
                FlushExpired();
            }
        }

        /// <summary>
        /// Returns the historic property state at a given history frame.  Index '0' is the oldest frame in the history; 'Count - 1' is the most recent frame in the history.
        /// </summary>
        /// <param name="index">0 to get the oldest property value, 1 for the next oldest, etc.</param>
        /// <returns>The desired property value.</returns>
        [Description("Gets the property value at a given history index.")]
        public T this[int index] { 
            get { 
                // Index 0 is the oldest frame, and the valid range is 0 to Count - 1.
                return history[index]; 
            } 
        }

        /// <summary>
        /// Gets or sets the depth of the history queue.  (The maximum history depth is the number of frames back from the most recent frame to which this property will keep track.)
        /// </summary>
        [Description("Gets and sets the desired history depth.  If the current history list is longer than the new depth, the oldest values are thrown out.")]
        public int Depth
        {
            set
            {
                depth = value;
                // Lowering the depth trims immediately: with 10 entries stored and a depth set to
                // 4, the six oldest are removed and disposed.
                FlushExpired();
            }
            get
            {
                return depth;
            }
        }

        /// <summary>
        /// Gets the number of frames currently stored in history.
        /// </summary>
        [Description("Gets the number of history entries stored in this structure.")]
        public int Count { 
            get { 
                return history.Count; 
            } 
        }

        /// <summary>
        /// Removes entries from the front, oldest first, until the count is no longer above depth.
        /// With a depth of zero or below the whole history is emptied, including the value just
        /// set.
        /// </summary>
        private void FlushExpired() {
            while (history.Count > depth) {
                object o = history[0];
                history.RemoveAt(0);
                // Entries are disposed only when they leave the history, so an evicted object must
                // not still be in use elsewhere.
                if (o is IDisposable) {
                    ((IDisposable)o).Dispose();
                }
                o = null;
            }
        }
    }
}
