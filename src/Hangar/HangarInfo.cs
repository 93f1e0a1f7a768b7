/*
 * Global static references to a UnitHangar and a HangarCamera, null until assigned.
 */
namespace Hangar
{
    public static class HangarInfo
    {
        public static UnitHangar Unit;
        public static HangarCamera Camera;
    }
}
