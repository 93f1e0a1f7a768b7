/*
 * Static holder for the selected map id, zero by default.
 */
namespace Game {
    public static class LoadParams {
        public static int MapId = 0;
    }
}
