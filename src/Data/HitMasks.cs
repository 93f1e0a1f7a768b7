/*
 * Layer indices and the masks built from them, one bit per layer: GroundHit is 1 << 0 = 1, and
 * VisionHit is 1 | 1 << 10 = 1025.
 */
namespace Data
{
    /// <summary>
    /// Layer indices come first; the Hit masks are built from them.
    /// </summary>
    public static class HitMasks
    {
        public const int DefaultLayer   = 0;
        public const int HideLayer      = 9;
        public const int TankLayer      = 10;
        public const int TargettingLayer= 11;
        public const int ShieldLayer    = 12;
        public const int LandPlacedLayer= 13;
        
        public const int GroundHit      = 1 << DefaultLayer;
        /// <summary>
        /// BulletHit adds the shield layer to VisionHit: 1 + 1024 + 4096 = 5121.
        /// </summary>
        public const int BulletHit      = 1 << DefaultLayer | 1 << TankLayer | 1 << ShieldLayer;
        public const int VisionHit      = 1 << DefaultLayer | 1 << TankLayer;
        public const int TargettingHit  = 1 << TargettingLayer;
    }
}
