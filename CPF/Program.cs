namespace CPF
{
    public static class Program
    {
        public static StructQueue structQueue = new StructQueue();

        /// <summary>
        /// On this host the working folder stands for the SD volume, so there is nothing to mount.
        /// </summary>
        public static void InitStorageVolumes()
        {
        }

        /// <summary>
        /// Takes each queued item off and hands it to the part it is for.
        /// </summary>
        public static void processStructQ()
        {
            while (structQueue.Count > 0)
            {
                StructQueue.qStruct item = structQueue.Dequeue();
                if (item.source == StructQueue.Sources.IModem) IModem.processResponse(item.text);
            }
        }
    }
}
