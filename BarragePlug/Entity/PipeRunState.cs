namespace BarragePlug.Commom
{
    /// <summary>
    /// Values of BarragePipe.RunState.
    /// </summary>
    public static class PipeRunState
    {
        public const int Invalid = 0;
        public const int Pause = 1;
        public const int Running = 2;
    }
}
