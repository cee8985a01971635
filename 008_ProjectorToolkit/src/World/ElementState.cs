namespace ProjectorToolkit.World
{
    /// <summary>
    /// Contains message field commands.
    /// </summary>
    public static class WorldMessageNames
    {
        /// <summary>
        /// Command names carried in messages; clients tell update, removal and focus apart by these
        /// strings.
        /// </summary>
        public const string Update = "World";
        public const string Remove = "WorldRemove";
        public const string Focus = "WorldFocus";
    }

    /// <summary>
    /// Contains the states of an element that are sent over the network.
    /// </summary>
    public enum ElementState { New, Gone, Focus }
}
