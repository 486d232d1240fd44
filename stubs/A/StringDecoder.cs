// Stand-in for the obfuscator's string class called by Hmi/ControlMosaic.xaml.cs. It decodes
// nothing: every id gives an empty string.
namespace A
{
    public static class cbbf9d22cbc72c0a5fafe932d7331182c
    {
        public static string cb89c531a4135612118ff61477b2d6279(int id)
        {
            return string.Empty;
        }
    }
}
