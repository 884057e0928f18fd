using System;
using System.Globalization;

public partial class RMScript
{
    /// <summary>
    /// Makes a trigger that adds one value to each of the four melee DPS fields of a player's
    /// protounit, at once.
    /// </summary>
    private void UtilsCT_ModifyUnitMeleeDPS(int playerID, string strProtoUnit, float nHackDps, float nPierceDps, float nCrushDps, float nDivineDps)
    {
        CreateTrigger("UtilsCT_TRIGGER_" + m_CurrentCTTriggerIndex, true, true);
        m_CurrentCTTriggerIndex++;
        TriggerEffect_ModifyProtounit(playerID, strProtoUnit, ModifyProtoUnitFields.HandHackDps, nHackDps);
        TriggerEffect_ModifyProtounit(playerID, strProtoUnit, ModifyProtoUnitFields.HandPierceDps, nPierceDps);
        TriggerEffect_ModifyProtounit(playerID, strProtoUnit, ModifyProtoUnitFields.HandCrushDps, nCrushDps);
        TriggerEffect_ModifyProtounit(playerID, strProtoUnit, ModifyProtoUnitFields.HandDivineDps, nDivineDps);
    }

    /// <summary>
    /// Reads the player's level from the map variable "playerLevel", held between the starting and
    /// the maximum level.
    /// </summary>
    private void UtilsGT_PreInit()
    {
        string strLevel = RandomMap.VariableGet("playerLevel", _gtStartingPlayerLevel.ToString(CultureInfo.InvariantCulture));
        _gtPlayerLevel = Math.Clamp(int.Parse(strLevel, CultureInfo.InvariantCulture), _gtStartingPlayerLevel, _gtMaxPlayerLevel);
    }

    /// <summary>
    /// Makes a trigger that sets the player's tier in a quest variable and gives Gaia's nugget
    /// guardians that tier's stats, at once.
    /// </summary>
    private void UtilsGT_Init()
    {
        int tier = _gtPlayerLevel / _gtLevelsPerTier;
        int nuggetIndex = tier - _gtStartingPlayerLevel / _gtLevelsPerTier;
        CreateTrigger("UtilsGT_TRIGGER_" + _gtCurrentTrackingIndex, true, true);
        _gtCurrentTrackingIndex++;
        TriggerEffect_QuestVarSet(_gtPlayerTier, tier);
        TriggerEffect_ModifyProtounit(0, _gtNuggetGuardianUnit, ModifyProtoUnitFields.Hitpoints, _gtNuggetHp[nuggetIndex]);
        TriggerEffect_ModifyProtounit(0, _gtNuggetGuardianUnit, ModifyProtoUnitFields.RangedPierceDps, _gtNuggetRangedDps[nuggetIndex]);
        float meleeDps = _gtNuggetMeleeDps[nuggetIndex];
        UtilsCT_ModifyUnitMeleeDPS(0, _gtNuggetGuardianUnit, meleeDps, meleeDps, meleeDps, meleeDps);
    }

    /// <summary>
    /// Places a grouping for the player at x, z (meters), named strPrefix + nIndex + "_GROUPING",
    /// turned at random when bRotate.
    /// </summary>
    private void UtilsAH_AddGrouping(int playerID, string strGrouping, float x, float z, string strPrefix, int nIndex, bool bRotate)
    {
        float rotation = bRotate ? Random.Shared.NextSingle() * 360.0f : 0.0f;
        PlaceGrouping(playerID, strGrouping, x, z, strPrefix + nIndex + "_GROUPING", playerGroupingClass, rotation);
    }
}
