using BelmeRix;
using CNBData;
using UnityEngine;

namespace CNBRoot
{
    /// <summary>
    /// Base of every numbered brick, ball and boss: the launch info, the number bullets lower and
    /// the split count left.
    /// </summary>
    public abstract class CNBBrickBase : BelmeRixBaseObject
    {
        public class CNBBrickBaseInfo
        {
            public CNBBrickType BrickType;
            public CNBPlaneBrickType PlaneBrickTypeType;
            public CNBBrickSize BrickSize;
            public int BrickSizeNum;
            public float InitialNumber;
            public int SplitCount;
            public bool NoLoop;
        }

        public enum CNBBrickDestroyType
        {
            Bullet,
            HitGun,
            Outside
        }

        /// <summary>
        /// Values follow SplitCount 0..3, which is cast to this type.
        /// </summary>
        public enum CNBBrickSize
        {
            S,
            M,
            L,
            XL
        }

        public enum CNBBrickType
        {
            None,
            Ball,
            Square,
            Diamond,
            MainBrick,
            PureColor,
            PlaneNormal,
            PlaneNormalVertical
        }

        /// <summary>
        /// Normal comes first: launch infos that leave the type unset are normal bricks.
        /// </summary>
        public enum CNBPlaneBrickType
        {
            Normal,
            Golden,
            SateliteAround,
            Stone,
            Snow,
            Unknown,
            Split,
            Ice,
            Defense,
            Shield,
            PopoShield,
            Robot,
            Fire,
            Virus,
            Twins,
            BombSplit,
            Tool,
            Boss
        }

        [HideInInspector]
        public CNBBrickBaseInfo CurBrickInfo;

        [HideInInspector]
        public int LeftSplitCount;

        [HideInInspector]
        public float _curNumber;

        [HideInInspector]
        public float _oldNumber;

        [HideInInspector]
        public CNBBrickDestroyType destroyType;

        public abstract void Launch(CNBBrickBaseInfo info, Vector2 initialSpeed, bool outLaunch = false, RigidbodyType2D rbType = RigidbodyType2D.Dynamic);

        public abstract void Split();

        protected abstract bool CheckSplit();

        public abstract void ChangeNumberColor(Color changeColor, bool needChangeImmediately = true);

        /// <summary>
        /// A bullet hit scores the fire power it carries.
        /// </summary>
        protected void AddScore()
        {
            MonoSingleton<BelmeRixController>.Instance.AddScore(MonoSingleton<BelmeRixData>.Instance.GetGamingCurFirePower());
        }
    }
}
