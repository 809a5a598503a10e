using System.Collections;

namespace CPF
{
    public delegate void QueueItem(StructQueue.qStruct item);

    /// <summary>
    /// Items waiting to be handled by the main loop; enqueued from the ports' threads.
    /// </summary>
    public class StructQueue
    {
        public enum Sources { BTConsole, IModem }

        public struct qStruct
        {
            public Sources source;
            public string text;

            public qStruct(Sources source, string text)
            {
                this.source = source;
                this.text = text;
            }

            public override string ToString()
            {
                return source.ToString() + ": " + text;
            }
        }

        Queue queue = new Queue();

        public void Enqueue(qStruct item)
        {
            lock (queue) queue.Enqueue(item);
        }

        /// <returns>False when the queue is empty.</returns>
        public bool Dequeue(out qStruct item)
        {
            lock (queue)
            {
                item = (queue.Count > 0) ? (qStruct)queue.Dequeue() : new qStruct();
                return item.text != null;
            }
        }
    }
}
