using System.Linq;

namespace ProjectorToolkit.Utilities
{
    /// <summary>
    /// Reuses instances of T: Allocate hands out recycled objects first and RecycleAll marks every
    /// handed-out object as reusable at once.
    /// </summary>
    public sealed class ObjectPool<T> where T : class, new()
    {
        /// <summary>
        /// A singly linked stack that also keeps its bottom node so a whole stack can be spliced
        /// onto another in constant time.
        /// </summary>
        public class HeapStack<T1>
        {
            public class HeapNode
            {
                public T1 Value;
                public HeapNode Previous = null;

                public HeapNode(T1 value, HeapNode previous = null)
                {
                    this.Value = value;
                    this.Previous = previous;
                }
            }

            // First element in the stack
            private HeapNode First = null;

            // Top element in the stack
            private HeapNode Last = null;

            // Whether the list contains any elements
            public bool IsEmpty() { return Last == null; }

            // Pushes n element on top of the stack
            public void Push(HeapNode node)
            {
                if (this.IsEmpty())
                    this.First = node;

                node.Previous = this.Last;
                this.Last = node;
            }

            // Pushes a value on top of the stack
            public void Push(T1 value)
            {
                HeapNode node = new HeapNode(value, this.Last);
                this.Push(node);
            }

            // Pops the top element
            public HeapNode Pop()
            {
                HeapNode node = this.Last;

                // Throws on an empty stack; callers check IsEmpty first.
                this.Last = this.Last.Previous;

                if (this.IsEmpty())
                    this.First = null;

                return node;
            }

            // Appends the elements of a stack to the top
            public void Append(HeapStack<T1> stack)
            {
                if (!stack.IsEmpty())
                {
                    if (this.IsEmpty())
                        this.First = stack.First;

                    // Update old last node
                    stack.First.Previous = this.Last;

                    // Mark new last node
                    this.Last = stack.Last;
                }
            }

            public void Clear()
            {
                this.First = this.Last = null;
            }
        }


        // Not assigned but recycled nodes are stored here
        private readonly HeapStack<T> recycled = new HeapStack<T>();

        // Assigned and active nodes are stored here
        private readonly HeapStack<T> active = new HeapStack<T>();

        // Retrieve an object from the pool and mark it as active
        public T Allocate()
        {
            if (this.recycled.IsEmpty())
            {
                // A new object is created only when nothing is recycled.
                var value = new T();
                this.active.Push(value);
                return value;
            }
            else
            {
                var node = this.recycled.Pop();
                this.active.Push(node);
                return node.Value;
            }
        }

        // Marks all nodes as recycled
        public void RecycleAll()
        {
            this.recycled.Append(this.active);
            // Must come after Append, because the active nodes now belong to the recycled stack.
            this.active.Clear();
        }

        /// <summary>
        /// Deleting all items in the pool should only ever used to
        /// saturate the entire pool before constraining time wast
        /// allocations are needed. Should never be called in
        /// real-time.
        /// </summary>
        public void ReleaseAll()
        {
            this.recycled.Clear();
            this.active.Clear();
        }
    }
}
