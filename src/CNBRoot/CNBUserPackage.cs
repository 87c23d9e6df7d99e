using TalreTia;

namespace CNBRoot
{
    /// <summary>
    /// The player's coin and diamond package; its animations play on the top bar's counters.
    /// </summary>
    public class CNBUserPackage : MonoSingleton<CNBUserPackage>
    {
        public enum PackageType
        {
            Coin,
            Diamond
        }

        public void CoinScaleAnimation()
        {
            MonoSingleton<DALTALINHomeUserPackage>.Instance.CoinScaleAnimation();
        }
    }
}
