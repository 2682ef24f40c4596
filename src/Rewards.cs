using UnityEngine;
using ZalviZo;

public enum PlayerRewardType
{
    Nothing,
    Lives,
    PuzzlePiece,
    SoftCurrency,
    HardCurrency,
    PreGameBoost,
    PreGameRainbowPack,
    PreGameBoostTopUp,
    SwapPieceInGameBoost,
    SwapPieceInGameBoostTopUp,
    RemovePieceInGameBoost,
    RemovePieceInGameBoostTopUp,
    RefillLives,
    SetOfExtraMoves
}

public enum BoostType
{
    SwapPieces,
    RemovePiece
}

public enum PurchaseCurrency
{
    SoftCurrency,
    HardCurrency
}

public static class BoardEffects
{
    public enum EffectColor
    {
        Green
    }
}

public class MessageData
{
}

public class CurrencyManager : Singleton<CurrencyManager>
{
    /// <summary>
    /// Soft currency earned in the level being played, paid out at its end.
    /// </summary>
    public int SoftCurrencyEarnedInLevel;

    public void AwardCurrency(PurchaseCurrency currency, int amount)
    {
        if (currency == PurchaseCurrency.SoftCurrency)
        {
            SaveData.Instance.StatusModel.SoftCurrency += amount;
        }
        else
        {
            SaveData.Instance.StatusModel.HardCurrency += amount;
        }
        SaveData.Instance.SaveModels(SaveData.SaveType.SyncUpToServer, false);
    }

    public void AwardCurrencyEarnedOnLevelEnd(bool animate, Transform from)
    {
        AwardCurrency(PurchaseCurrency.SoftCurrency, SoftCurrencyEarnedInLevel);
        SoftCurrencyEarnedInLevel = 0;
    }
}

public class InGameBoostController : Singleton<InGameBoostController>
{
    public BoostType? SelectedBoost { get; private set; }

    public void SetInGameBoostSelected(BoostType? boost)
    {
        SelectedBoost = boost;
    }
}

/// <summary>
/// The boost chosen for the coming level.
/// </summary>
public class BoostImpController : MonoBehaviour
{
    public BoostType? ChosenBoost;

    public void RemoveBoost(bool animate, bool refund)
    {
        ChosenBoost = null;
    }
}
