// Stands in for UnityEngine.Assertions.Assert (the game only imports the namespace).
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
