// Stand-in for DOTween: the scripts only import its namespace.
namespace DG.Tweening
{
    public static class DOTween { }
}
