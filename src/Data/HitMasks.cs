namespace Data
{
    /// <summary>
    /// Layer indices come first. The Hit constants are literals, so changing a layer index leaves
    /// them as they are.
    /// </summary>
    public static class HitMasks
    {
        public const int DefaultLayer   = 0;
        public const int HideLayer      = 9;
        public const int TankLayer      = 10;
        public const int TargettingLayer= 11;
        public const int ShieldLayer    = 12;
        public const int LandPlacedLayer= 13;
        
        public const int GroundHit      = 1;
        public const int BulletHit      = 5121;
        public const int VisionHit      = 1025;
        public const int TargettingHit  = 2048;
    }
}
