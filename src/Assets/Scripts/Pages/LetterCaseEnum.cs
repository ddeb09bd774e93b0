/*
 * An internal choice between lowercase and uppercase letters, visible only inside this assembly.
 */
namespace Assets.Scripts.Pages
{
    internal enum LetterCaseEnum
    {
        Lower, Upper
    }
}
