// Stand-in for the renderer's component collections (not served): a list addressed by index, where AddOrModify
// gives the element at an index (adding new ones up to it) and TrimExcess drops the ones past a count.
using System;
using System.Collections.Generic;

namespace OpenGLCanvasBase
{
    public class ComponentList<T> : List<T>
    {
        private readonly Func<T> _create;

        public ComponentList(Func<T> create)
        {
            _create = create;
        }

        public T AddOrModify(int index)
        {
            while (Count <= index)
            {
                Add(_create());
            }

            return this[index];
        }

        public void TrimExcess(int count)
        {
            if (count < Count)
            {
                RemoveRange(Math.Max(count, 0), Count - Math.Max(count, 0));
            }
        }
    }
}
