// Stand-in for the XNA Framework 3.1 Media namespace, which ArkX only names in using directives:
// this member-less type gives the namespace a body. No music is played through it.
namespace Microsoft.Xna.Framework.Media
{
    public static class MediaPlayer
    {
    }
}
