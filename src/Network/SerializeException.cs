using System;

namespace Network
{
    /// <summary>
    /// Thrown by ReadStream, WriteStream and PacketSerializer when a packet cannot be read or
    /// written: reading past the end of the data, writing past the end of the buffer, or a value
    /// outside its range.
    /// </summary>
    public class SerializeException : Exception
    {
        public SerializeException(string message) : base(message)
        {
        }
    }
}
