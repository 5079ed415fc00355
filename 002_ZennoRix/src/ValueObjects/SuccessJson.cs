namespace ZennoRix.ValueObjects
{
    /// <summary>
    /// JSON reply shape that carries only the success flag.
    /// </summary>
    class SuccessJson
    {
        public bool success { get; set; }
    }
}
