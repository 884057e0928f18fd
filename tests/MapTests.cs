/*
 * Runs RMScript.Main end to end against the RandomMap stub and checks the kept calls. It covers
 * scenario placement into a player army, stance and buff triggers, the level-driven nugget
 * guardian stats, and the early stop when no scenario file is given.
 */
using System.IO;
using System.Linq;
using Xunit;

// RandomMap keeps one map's calls in static lists, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MapTests
{
    /// <summary>
    /// Runs Main as the engine does, on a scenario file holding strScenario.
    /// </summary>
    private static void RunMain(string strScenario, params string[] variables)
    {
        // The script is made before any variable is set, since the RandomMap constructor empties
        // Variables; the reverse order would lose scenarioFile.
        RMScript script = new RMScript();
        string scenarioFile = Path.GetTempFileName();
        File.WriteAllText(scenarioFile, strScenario);
        RandomMap.Variables["scenarioFile"] = scenarioFile;
        // variables holds name, value pairs, so its length must be even, or the last read goes
        // past the end.
        for (int i = 0; i < variables.Length; i += 2)
            RandomMap.Variables[variables[i]] = variables[i + 1];
        script.Main();
        File.Delete(scenarioFile);
    }

    [Fact]
    public void MainPlacesScenarioAndMakesTriggers()
    {
        // Object defs take IDs 0, 1 and 2 in file order. Only the two player 1 StartingUnit lines,
        // defs 0 and 2, join army 0; the Enemy at def 1 does not.
        RunMain("StartingUnit Ce_QG_Comontorios 1 0.5 0.5\nEnemy Gr_Inf_Spearman 2 0.8 0.75\nStartingUnit Gr_Inf_Spearman 1 0.52 0.5\n");
        Assert.Contains("CreateArmy(1, P1_START_UNIT) -> 0", RandomMap.Calls);
        Assert.Contains("AddUnitsToArmy(1, 0, 0)", RandomMap.Calls);
        Assert.Contains("AddUnitsToArmy(1, 0, 2)", RandomMap.Calls);
        Assert.DoesNotContain("AddUnitsToArmy(1, 0, 1)", RandomMap.Calls);
        Assert.Equal(2, RandomMap.Calls.Count(call => call.StartsWith("CreateTrigger(SCRIPT_SET_STANCE, True, True, False, 4,")));
        Assert.Equal(2, RandomMap.Calls.Count(call => call == "TriggerEffect_ArmySetStance(1, 0, Defensive)"));
        foreach (string field in new[] { "HandHackDps", "HandPierceDps", "HandCrushDps", "HandDivineDps" })
            Assert.Contains("TriggerEffect_ModifyProtounit(2, Gr_Inf_Spearman, " + field + ", -0.2)", RandomMap.Calls);
        int heroBuffs = RandomMap.Calls.FindIndex(call => call.StartsWith("CreateTrigger(HERO_BUFFS,"));
        // The two hero buffs must be the first two calls after HERO_BUFFS is made, since effects
        // belong to the trigger made last.
        Assert.Equal("TriggerEffect_ModifyProtounit(1, Ce_QG_Comontorios, HandBonusVsAbstractInfantry, 2)", RandomMap.Calls[heroBuffs + 1]);
        Assert.Equal("TriggerEffect_ModifyProtounit(1, Ce_QG_Comontorios, Hitpoints, 500)", RandomMap.Calls[heroBuffs + 2]);
        Assert.Contains(RandomMap.Calls, call => call.StartsWith("CreateTrigger(UtilsGT_TRIGGER_1001, True, True,"));
        Assert.Equal("SetStatusText(Done., 1)", RandomMap.Calls.Last());
    }

    [Fact]
    public void MainWithoutScenarioFileStops()
    {
        RMScript script = new RMScript();
        script.Main();
        // With no scenarioFile variable, Main ends on the failure status and keeps no scenario,
        // army or trigger calls.
        Assert.Equal("SetStatusText(Failed to load. Invalid scenarioFile., 1)", RandomMap.Calls.Last());
        Assert.DoesNotContain(RandomMap.Calls, call => call.StartsWith("InitializeFromScenario") || call.StartsWith("CreateArmy") || call.StartsWith("CreateTrigger"));
    }

    /// <summary>
    /// Each row gives a playerLevel and the tier, guardian hitpoints and melee DPS it must yield.
    /// Numbers are matched as invariant-culture text, so 0.18 and not 0,18, and the melee value is
    /// checked on HandDivineDps.
    /// </summary>
    [Theory]
    [InlineData("19", 4, "150", "0.18")]
    [InlineData("34", 6, "225", "0.27")]
    [InlineData("41", 8, "700", "0.7")]
    public void PlayerLevelIsHeldToTiers4To8(string strLevel, int nTier, string strHp, string strMeleeDps)
    {
        // An empty scenario places nothing, but Main still sets the tier and the guardian stats.
        RunMain("", "playerLevel", strLevel);
        Assert.Contains("TriggerEffect_QuestVarSet(GT_PlayerTier, " + nTier + ")", RandomMap.Calls);
        Assert.Contains("TriggerEffect_ModifyProtounit(0, Nugget_Guardian, Hitpoints, " + strHp + ")", RandomMap.Calls);
        Assert.Contains("TriggerEffect_ModifyProtounit(0, Nugget_Guardian, HandDivineDps, " + strMeleeDps + ")", RandomMap.Calls);
    }
}
