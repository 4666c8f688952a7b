// Stand-in for DOTween's DG.Tweening enums (Ease, LoopType, LogBehaviour, PathType, PathMode) and its
// ease curves.
using System;

namespace DG.Tweening
{
    public enum Ease { Linear, InOutSine, OutQuad }

    public enum LoopType { Restart, Yoyo }

    public enum LogBehaviour { ErrorsOnly }

    public enum PathType { CatmullRom }

    public enum PathMode { Ignore }

    static class Eases
    {
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InOutSine: return -(MathF.Cos(MathF.PI * t) - 1) / 2;
                case Ease.OutQuad: return t * (2 - t);
                default: return t;
            }
        }
    }
}
