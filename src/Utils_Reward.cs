using System.Collections.Generic;

/// <summary>
/// Reward rolls over the CardsFall and Relics tables. Rarity: 1 common, 2 rare, 3 legendary (the
/// RewardConfig weights). Source, the last argument: 1 battle reward, 2 shop, 3 event, 4 in battle;
/// it selects the table's availability flag. Only unlocked rows listed for the current world are
/// drawn, and never an upgraded card id (10000 and above) directly.
/// </summary>
public static class Utils_Reward
{
    /// <summary>
    /// Cards still open to GetRewardCard in the current batch: filled on the first roll after
    /// Clear(), and a drawn card leaves it, so one batch offers no card twice until every card has
    /// been drawn.
    /// </summary>
    public static List<CardsFall> CanSelectCardsFalls = new List<CardsFall>();

    /// <summary>
    /// 1-3 card rarity or 4-6 relic rarity (4 common relic ... 6 legendary relic), by the six
    /// weights of the config.
    /// </summary>
    public static int MathfReward(RewardConfig config)
    {
        return Utils_Mathf.MathfOne(new int[] {
            config.commonCard, config.rareCard, config.legendaryCard,
            config.commonRelics, config.rareRelics, config.legendaryRelics }) + 1;
    }

    /// <summary>
    /// Card rarity 1-3 by the three card weights.
    /// </summary>
    public static int MathfCardReward(RewardConfig config)
    {
        return Utils_Mathf.MathfOne(new int[] { config.commonCard, config.rareCard, config.legendaryCard }) + 1;
    }

    /// <summary>
    /// Relic rarity 1-3 by the three relic weights.
    /// </summary>
    public static int MathfRelicsReward(RewardConfig config)
    {
        return Utils_Mathf.MathfOne(new int[] { config.commonRelics, config.rareRelics, config.legendaryRelics }) + 1;
    }

    /// <summary>
    /// A card of the rarity from the batch (another rarity when none of it is left). With
    /// config.upgradeChance percent the card's upgraded version is given instead.
    /// </summary>
    public static Card GetRewardCard(int rareType, RewardConfig config, int source)
    {
        if (CanSelectCardsFalls.Count == 0)
        {
            CanSelectCardsFalls.AddRange(CardsFallDictionary.GetParamList().FindAll(x => x.ID < 10000 && CanGetCard(x, source, 0)));
        }
        List<CardsFall> candidates = CanSelectCardsFalls.FindAll(x => x.CardRareDegree == rareType);
        if (candidates.Count == 0)
        {
            candidates = new List<CardsFall>(CanSelectCardsFalls);
        }
        if (candidates.Count == 0)
        {
            return null;
        }
        CardsFall cardsFall = candidates[Utils_Mathf.Range(0, candidates.Count)];
        CanSelectCardsFalls.Remove(cardsFall);
        Card card = CardDictionary.GetNewParam(cardsFall.ID);
        if (card.UpgradeCardID > 0 && Utils_Mathf.Range(0, 100) < config.upgradeChance)
        {
            card = CardDictionary.GetNewParam(card.UpgradeCardID);
        }
        return card;
    }

    /// <summary>
    /// A random card of the CardTypeEnum type (0 Attack = melee or range, by the ID bands of
    /// SortCard); rareType 0 means any rarity.
    /// </summary>
    public static Card GetRewardCardByType(int cardType, int rareType, int source)
    {
        List<CardsFall> candidates = SortCard.GetCardsByType(
            CardsFallDictionary.GetParamList().FindAll(x => CanGetCard(x, source, cardType)), (CardTypeEnum)cardType);
        if (rareType > 0)
        {
            List<CardsFall> sameRare = candidates.FindAll(x => x.CardRareDegree == rareType);
            if (sameRare.Count > 0)
            {
                candidates = sameRare;
            }
        }
        if (candidates.Count == 0)
        {
            return null;
        }
        return CardDictionary.GetNewParam(candidates[Utils_Mathf.Range(0, candidates.Count)].ID);
    }

    /// <summary>
    /// A relic of the rarity (another rarity when none is left) that the hero does not own and that
    /// is not already on show. It joins AdventureData.ShowRelics, which the reward and shop views
    /// clear before their rolls. Null when no relic is left.
    /// </summary>
    public static Relics GetRelicsNoRepeat(int rareType, RewardConfig config, int source)
    {
        List<Relics> candidates = RelicsDictionary.GetParamList().FindAll(x => CanGetRelics(x, source)
            && !AdventureData.Relics.Exists(r => r.ID == x.ID)
            && !AdventureData.HideRelics.Exists(r => r.ID == x.ID)
            && !AdventureData.ShowRelics.Exists(r => r.ID == x.ID));
        List<Relics> sameRare = candidates.FindAll(x => x.Degree == rareType);
        if (sameRare.Count > 0)
        {
            candidates = sameRare;
        }
        if (candidates.Count == 0)
        {
            return null;
        }
        Relics relics = candidates[Utils_Mathf.Range(0, candidates.Count)];
        AdventureData.ShowRelics.Add(relics);
        return relics;
    }

    /// <summary>
    /// Unlocked, listed for the current world and available from the source. A battle reward after
    /// a boss stop uses GetByBoss; a curse card from an event uses GetByCurseEvent.
    /// </summary>
    private static bool CanGetCard(CardsFall cardsFall, int source, int cardType)
    {
        if (cardsFall.UnlockState != 1 || !cardsFall.Worlds.Contains(Global.World))
        {
            return false;
        }
        switch (source)
        {
            case 1:
                if (AdventureData.currentPoint != null && AdventureData.currentPoint.type == 5)
                {
                    return cardsFall.GetByBoss == 1;
                }
                return cardsFall.GetByEnemy == 1;
            case 2:
                return cardsFall.GetByShop == 1;
            case 3:
                if (cardType == (int)CardTypeEnum.Curse)
                {
                    return cardsFall.GetByCurseEvent == 1;
                }
                return cardsFall.GetByEvent == 1;
            case 4:
                return cardsFall.GetInBattle == 1;
            default:
                return false;
        }
    }

    private static bool CanGetRelics(Relics relics, int source)
    {
        if (relics.UnlockState != 1 || !relics.Worlds.Contains(Global.World))
        {
            return false;
        }
        switch (source)
        {
            case 1:
                return relics.GetByEnemy == 1;
            case 2:
                return relics.GetByShop == 1;
            case 3:
                return relics.GetByEvent == 1;
            default:
                return false;
        }
    }
}
