// Part of the game's own code that the module calls: a settings block that notes when it has changed.
using System.Collections.Generic;

namespace SeltaVel.Core.CSharp
{
    public class DirtyType
    {
        public bool IsDirty { get; set; }

        /// <summary>
        /// Whether anything changed since the last call; the flag is cleared.
        /// </summary>
        public bool UseDirty()
        {
            bool dirty = this.IsDirty;
            this.IsDirty = false;
            return dirty;
        }

        /// <summary>
        /// Sets the field, marking the block dirty only when the value differs.
        /// </summary>
        protected void SetField<T>(ref T field, T value)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                this.IsDirty = true;
            }
        }
    }
}
