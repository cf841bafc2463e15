namespace Network
{
    /// <summary>
    /// Marks a type that SequenceBuffer32 can hold; each slot keeps one preallocated entry.
    /// </summary>
    public interface ISequenceBuffer32Entry
    {
    }
}
