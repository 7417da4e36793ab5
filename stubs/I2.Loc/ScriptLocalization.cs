// Stand-in for I2 Localization's ScriptLocalization (I2.Loc): no translation data is written, so a
// term's translation is the term itself.
namespace I2.Loc
{
    public static class ScriptLocalization
    {
        public static string Get(string Term)
        {
            return Term;
        }
    }
}
