namespace ProjectorToolkit.Relations
{
    /// <summary>
    /// Represents an element step of a sequence an element can be in.
    /// </summary>
    public enum RelationEventType { Start, Move, End };
}
