/*
 * Distinguishes interface music from level music; UI is 0, Level is 1.
 */
namespace MrRight3D{
    public enum MusicType {
        UI,
        Level
    }
}
