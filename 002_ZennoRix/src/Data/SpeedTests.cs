/*
 * One speed test row: download and upload speeds, delay and when the test ran.
 */
using System;

namespace ZennoRix.Data
{
    public class SpeedTests
    {
        public int Id { get; set; }
        public double LastDownloadSpeed { get; set; }
        public double LastUploadSpeed { get; set; }
        public float LastDelay { get; set; }
        public DateTime LastTestDateTime { get; set; }
    }
}
