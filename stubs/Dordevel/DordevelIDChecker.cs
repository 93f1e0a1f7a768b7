// Stands in for the publisher plugin's ID checker: no ad network ids are configured here, so every token is empty.
namespace Dordevel.IDChecker
{
    public static class DordevelIDChecker
    {
        public static string GetTokenByType(TokenType type)
        {
            return string.Empty;
        }
    }
}
