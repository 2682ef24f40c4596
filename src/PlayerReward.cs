/*
 * Serializable reward made of one type and an integer amount, loaded from JSON or set through Set.
 * AwardReward applies it to the save data or currency singletons, and GetName builds localized
 * display text. GetRewardOrBoostType gives the key under which the reward matches the dictionary
 * built by GetPopulatedConsumableDictionary, where in-game boost rewards are keyed by their
 * BoostType name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using ZalviZo;
using UnityEngine;

[JsonObject(MemberSerialization.OptIn)]
[Serializable]
public class PlayerReward
{
    [SerializeField]
    [JsonProperty]
    public PlayerRewardType m_rewardType;
    
    [JsonProperty]
    [SerializeField]
    public int m_rewardValue;

    public void Set(PlayerRewardType rewardType, BoostType boostType, int value)
    {
        m_rewardType = rewardType;
        m_rewardValue = value;
    }

    /// <summary>
    /// As an iterator, none of this body runs until the enumerator is advanced, for example by
    /// StartCoroutine. Every listed case finishes in that first step, and only unlisted types yield
    /// once.
    /// </summary>
    public IEnumerator AwardReward()
    {
        switch (m_rewardType)
        {
            // Nothing and PuzzlePiece fall through without changing any state.
            case PlayerRewardType.Nothing:
            {
                break;
            }
            case PlayerRewardType.Lives:
            {
                Singleton<SaveData>.Instance.StatusModel.GiveLives(m_rewardValue);
                break;
            }
            case PlayerRewardType.PuzzlePiece:
            {
                break;
            }
            case PlayerRewardType.SoftCurrency:
            {
                Singleton<CurrencyManager>.Instance.AwardCurrency(PurchaseCurrency.SoftCurrency, m_rewardValue);
                break;
            }
            case PlayerRewardType.HardCurrency:
            {
                Singleton<CurrencyManager>.Instance.AwardCurrency(PurchaseCurrency.HardCurrency, m_rewardValue);
                break;
            }
            // Pre-game boost types only log an error here; no amount is granted.
            case PlayerRewardType.PreGameBoost:
            case PlayerRewardType.PreGameRainbowPack:
            case PlayerRewardType.PreGameBoostTopUp:
            {
                DebugLog.LogError("[PlayerReward] Boosts cannot be awarded in this way anymore.");
                break;
            }
            // Swap and remove boosts ignore the amount: the boost is flagged as recharged and its
            // regen time is reset to DateTime.MinValue.
            case PlayerRewardType.SwapPieceInGameBoost:
            case PlayerRewardType.SwapPieceInGameBoostTopUp:
            {
                Singleton<SaveData>.Instance.BoostModel.SwapPieceBoostWasRecharged = true;
                Singleton<SaveData>.Instance.BoostModel.SwapPiecesBoostRegenTime = DateTime.MinValue;
                break;
            }
            case PlayerRewardType.RemovePieceInGameBoost:
            case PlayerRewardType.RemovePieceInGameBoostTopUp:
            {
                Singleton<SaveData>.Instance.BoostModel.RemovePieceBoostWasRecharged = true;
                Singleton<SaveData>.Instance.BoostModel.RemovePieceBoostRegenTime = DateTime.MinValue;
                break;
            }
            // Refilling lives ignores the amount.
            case PlayerRewardType.RefillLives:
            {
                Singleton<SaveData>.Instance.StatusModel.ReplenishLives(true);
                break;
            }
            case PlayerRewardType.SetOfExtraMoves:
            {
                // Extra moves add the amount to the stored free continues, so a value of 3 on top
                // of 2 existing gives 5.
                Singleton<SaveData>.Instance.BoostModel.FreeContinues += m_rewardValue;
                break;
            }
            default:
            {
                yield return null;
                break;
            }
        }
    }

    /// <summary>
    /// Returns localized text for the reward, or null for types with no case here, such as
    /// RefillLives or SetOfExtraMoves. Types with counts use the plural key, with the amount
    /// formatted in, only when the amount is above 1; 1, 0 and negative amounts all take the single
    /// key.
    /// </summary>
    public string GetName()
    {
        switch (m_rewardType)
        {
            case PlayerRewardType.Lives:
            {
                if (m_rewardValue > 1)
                {
                    return string.Format(Singleton<LanguageProvider>.Instance.GetNamedTextImmediate("reward_lives_many"), m_rewardValue);
                }
                else
                {
                    return Singleton<LanguageProvider>.Instance.GetNamedTextImmediate("reward_lives_single");
                }
            }
            // Currency names always format in the amount and have no single form.
            case PlayerRewardType.SoftCurrency:
            {
                return string.Format(Singleton<LanguageProvider>.Instance.GetNamedTextImmediate("reward_currency_soft"), m_rewardValue);
            }
            case PlayerRewardType.HardCurrency:
            {
                return string.Format(Singleton<LanguageProvider>.Instance.GetNamedTextImmediate("reward_currency_hard"), m_rewardValue);
            }
            case PlayerRewardType.SwapPieceInGameBoost:
            case PlayerRewardType.SwapPieceInGameBoostTopUp:
            {
                if (m_rewardValue > 1)
                {
                    return string.Format(Singleton<LanguageProvider>.Instance.GetNamedTextImmediate("reward_boost_swap_piece_many"), m_rewardValue);
                }
                else
                {
                    return Singleton<LanguageProvider>.Instance.GetNamedTextImmediate("reward_boost_swap_piece_single");
                }
            }
            case PlayerRewardType.RemovePieceInGameBoost:
            case PlayerRewardType.RemovePieceInGameBoostTopUp:
            {
                if (m_rewardValue > 1)
                {
                    return string.Format(Singleton<LanguageProvider>.Instance.GetNamedTextImmediate("reward_boost_remove_piece_many"), m_rewardValue);
                }
                else
                {
                    return Singleton<LanguageProvider>.Instance.GetNamedTextImmediate("reward_boost_remove_piece_single");
                }
            }
            case PlayerRewardType.PreGameBoost:
            case PlayerRewardType.PreGameRainbowPack:
            case PlayerRewardType.PreGameBoostTopUp:
            {
                if (m_rewardValue > 1)
                {
                    return string.Format(Singleton<LanguageProvider>.Instance.GetNamedTextImmediate("reward_boost_pre_game_many"), m_rewardValue);
                }
                else
                {
                    return Singleton<LanguageProvider>.Instance.GetNamedTextImmediate("reward_boost_pre_game_single");
                }
            }
            default:
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Builds a zero count for every reward type name except the six boost types tested below, then
    /// adds every BoostType name at zero. PreGameRainbowPack is kept. Dictionary.Add throws if a
    /// BoostType name equals a reward type name still in the dictionary.
    /// </summary>
    public static Dictionary<string, int> GetPopulatedConsumableDictionary()
    {
        Dictionary<string, int> consumables = new Dictionary<string, int>();

        string[] playerRewardTypes = Enum.GetNames(typeof(PlayerRewardType));

        foreach (string rewardType in playerRewardTypes)
        {
            // CompareTo returns 0 only for equal strings, so each test checks that the name is not
            // that excluded type.
            if (rewardType.CompareTo(PlayerRewardType.SwapPieceInGameBoost.ToString()) != 0 && rewardType.CompareTo(PlayerRewardType.SwapPieceInGameBoostTopUp.ToString()) != 0 
                && rewardType.CompareTo(PlayerRewardType.RemovePieceInGameBoost.ToString()) != 0 && rewardType.CompareTo(PlayerRewardType.RemovePieceInGameBoostTopUp.ToString()) != 0
                && rewardType.CompareTo(PlayerRewardType.PreGameBoost.ToString()) != 0 && rewardType.CompareTo(PlayerRewardType.PreGameBoostTopUp.ToString()) != 0)
            {
                consumables.Add(rewardType, 0);
            }
        }

        /*
         *  Adding In The In-GameBoosts
         */

        string[] boostTypes = Enum.GetNames(typeof(BoostType));

        foreach (string boostType in boostTypes)
        {
            consumables.Add(boostType, 0);
        }

        return consumables;
    }

    /// <summary>
    /// Maps swap and remove piece rewards, plain or top-up, to their BoostType name, so they land
    /// on the keys added from BoostType; for example, RemovePieceInGameBoostTopUp gives the name of
    /// RemovePiece. Other types keep their own enum name.
    /// </summary>
    public string GetRewardOrBoostType()
    {
        if (m_rewardType == PlayerRewardType.SwapPieceInGameBoost || m_rewardType == PlayerRewardType.SwapPieceInGameBoostTopUp)
        {
            return BoostType.SwapPieces.ToString();
        }
        else if (m_rewardType == PlayerRewardType.RemovePieceInGameBoost || m_rewardType == PlayerRewardType.RemovePieceInGameBoostTopUp)
        {
            return BoostType.RemovePiece.ToString();
        }
        else 
        {
            return m_rewardType.ToString();
        }
    }

    public PlayerRewardType GetRewardType()
    {
        return m_rewardType;
    }

    public int GetRewardValue()
    {
        return m_rewardValue;
    }

    /// <summary>
    /// Debug text such as [PlayerReward- RewardType: Lives RewardValue: 5].
    /// </summary>
    public override string ToString()
    {
        return string.Format("[PlayerReward- RewardType: {0} RewardValue: {1}]",
            m_rewardType, m_rewardValue);
    }
}
