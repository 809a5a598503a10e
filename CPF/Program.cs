namespace CPF
{
    public static class Program
    {
        public static StructQueue structQueue = new StructQueue();

        // On this host the working folder stands for the SD volume, so there is nothing to mount.
        public static void InitStorageVolumes()
        {
        }

        // Takes each queued item off and hands it to the part it is for.
        public static void processStructQ()
        {
            StructQueue.qStruct item;
            while (structQueue.Dequeue(out item))
            {
                if (item.source == StructQueue.Sources.IModem) IModem.processResponse(item.text);
            }
        }
    }
}
