/*
 * Drives RMScript's two private camp makers through reflection on a fresh script, then checks the
 * engine calls RandomMap keeps for them, by exact text and by position in RandomMap.Calls. Each
 * test builds a new RMScript first. That empties the kept calls and restarts army, trigger and
 * object IDs at 0, so every ID asserted below is counted from that point. The argument builders
 * fix every value except the ones each test varies.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

public class CampTests
{
    /// <summary>
    /// Calls one of RMScript's private camp makers, as other parts of RMScript do.
    /// </summary>
    private static int MakeCamp(RMScript script, string strMethod, params object[] args)
    {
        // GetMethod finds the method by name alone, so the name must match exactly one private
        // instance method. The result is cast to int, the ID the camp maker returns.
        MethodInfo method = typeof(RMScript).GetMethod(strMethod, BindingFlags.NonPublic | BindingFlags.Instance);
        return (int)method.Invoke(script, args);
    }

    /// <summary>
    /// Core_MakeCampInArea's arguments for player 3, spawning every 10 s and keeping 5 units.
    /// </summary>
    private static object[] InAreaArgs(string strFactoryUnit, Area spawnArea, float nStartDelay, bool bForceArmy)
    {
        // Invoke matches these by position and does not turn a double into a float, so every float
        // slot needs an f literal and the order must follow the method's parameters.
        return new object[] { 3, strFactoryUnit, "Gr_Inf_Spearman", nStartDelay, 10.0f, "target", bForceArmy, new Class("camps"), spawnArea, 5.0f, 20.0f, "camp_grouping", 2.0f, 3.0f, false, "", 5, -1 };
    }

    /// <summary>
    /// Core_MakeCampAtLoc's arguments for player 3 at map fractions 0.5, 0.25.
    /// </summary>
    private static object[] AtLocArgs(string strFactoryUnit, float nSpawnInterval, List<Constraint> factoryConstraints, int nPredefinedArmyID)
    {
        return new object[] { 3, strFactoryUnit, "Gr_Inf_Spearman", 0.0f, nSpawnInterval, "target", true, new Class("camps"), 0.5f, 0.25f, "", 0.0f, 0.0f, false, "", 0, factoryConstraints, 10.0f, 20.0f, 7.0f, nPredefinedArmyID };
    }

    [Fact]
    public void CampInAreaWithoutAreaOrFactoryMakesNothing()
    {
        RMScript script = new RMScript();
        // A null area or an empty factory name gives -1 and, as the assert below shows, keeps no
        // call at all.
        Assert.Equal(-1, MakeCamp(script, "Core_MakeCampInArea", InAreaArgs("Ce_Camp", null, 0.0f, false)));
        Assert.Equal(-1, MakeCamp(script, "Core_MakeCampInArea", InAreaArgs("", new Area("campArea", 0.25f, 0.75f), 0.0f, false)));
        Assert.Empty(RandomMap.Calls);
        MakeCamp(script, "Core_MakeCampInArea", InAreaArgs("Ce_Camp", new Area("campArea", 0.25f, 0.75f), 0.0f, false));
        // The refused calls do not use up the camp index: the first real camp is still 1001, and
        // its deploy army gets army ID 0.
        Assert.Equal("CreateArmy(3, UtilsCA_CAMPA_1001_ARMY_DEPLOY) -> 0", RandomMap.Calls[0]);
        // Without bForceArmy or a start delay: no loop trigger, and the spawn trigger stays active.
        Assert.Contains("TriggerEffect_ArmyMove(3, 0, target, true, -1)", RandomMap.Calls);
        Assert.DoesNotContain(RandomMap.Calls, call => call.Contains("_TRIGGER_LOOP") || call.StartsWith("SetTriggerActive"));
    }

    [Fact]
    public void CampInAreaDeploysAtFactoryAndResendsArmy()
    {
        RMScript script = new RMScript();
        int spawnTrigger = MakeCamp(script, "Core_MakeCampInArea", InAreaArgs("Ce_Camp", new Area("campArea", 0.25f, 0.75f), 30.0f, true));
        Assert.Equal(2, spawnTrigger);
        Assert.Contains("UtilsCA_CAMPA_1001_FACTORY.AddConstraint(UtilsCA_CAMPA_1001_EDGE)", RandomMap.Calls);
        Assert.Contains("UtilsCA_CAMPA_1001_FACTORY.AddConstraint(UtilsCA_CAMPA_1001_CLASS)", RandomMap.Calls);
        Assert.Contains("UtilsCA_CAMPA_1001_FACTORY.PlaceInArea(3, campArea, 1)", RandomMap.Calls);
        // Army 1 holds object def 0, the factory, while army 0 is the deploy army that the move
        // effect sends.
        Assert.Contains("AddUnitsToArmy(3, 1, 0)", RandomMap.Calls);
        // The area centre 0.25, 0.75 becomes 100, 300 meters on the 400 meter map. The grouping
        // offsets 2 and 3 give 102, 303, with rotation 0 because bRotate is false.
        Assert.Contains("PlaceGrouping(3, camp_grouping, 102, 303, UtilsCA_CAMPA_1001_GROUPING, player Grouping, 0)", RandomMap.Calls);
        // With bForceArmy the loop trigger is made first, so it takes trigger ID 0, and the move
        // effect names it as its loop trigger.
        Assert.Contains("CreateTrigger(UtilsCA_CAMPA_1001_TRIGGER_LOOP, False, False, True, 0, False, False) -> 0", RandomMap.Calls);
        Assert.Contains("TriggerEffect_ArmyMove(3, 0, target, true, 0)", RandomMap.Calls);
        int spawn = RandomMap.Calls.IndexOf("CreateTrigger(UtilsCA_CAMPA_1001_TRIGGER_SPAWN, True, False, True, 0, False, False) -> 2");
        // The spawn trigger's conditions come two and three calls after it: army 1 must be near
        // the factory's point 100,0,300, and fewer than the 5 kept units may be alive.
        Assert.Equal("TriggerCondition_ArmyDistanceToPoint(3, 1, 100,0,300, <, 10)", RandomMap.Calls[spawn + 2]);
        Assert.Equal("TriggerCondition_PlayerUnitCount(3, Gr_Inf_Spearman, <, 5)", RandomMap.Calls[spawn + 3]);
        string[] deployAndStart =
        {
            "TriggerEffect_ArmyDeploy(3, 0, Gr_Inf_Spearman, 100,0,300, 1, true)",
            "TriggerEffect_FireEvent(1)",
            "SetTriggerActive(False)",
            "CreateTrigger(UtilsCA_CAMPA_1001_TRIGGER_START, True, False, False, 0, False, False) -> 3",
            "TriggerCondition_Timer(30)",
            "TriggerEffect_FireEvent(2)"
        };
        // Skipping from spawn + 6 to the end means these six are the last calls, in this order.
        // First come the spawn effects, then the spawn trigger is turned inactive, then a start
        // trigger waits the 30 s start delay and fires trigger 2, the spawn trigger.
        Assert.Equal(deployAndStart, RandomMap.Calls.Skip(spawn + 6));
    }

    [Fact]
    public void CampAtLocWithoutFactorySpawnsAtPoint()
    {
        RMScript script = new RMScript();
        // With no factory and predefined army 7, no army is made and no distance condition is
        // kept. The spawn point comes from the fraction conversions, 0.5 × 400 = 200 and 0.25 ×
        // 400 = 100.
        MakeCamp(script, "Core_MakeCampAtLoc", AtLocArgs("", 5.0f, null, 7));
        Assert.DoesNotContain(RandomMap.Calls, call => call.StartsWith("CreateArmy") || call.StartsWith("TriggerCondition_ArmyDistanceToPoint"));
        Assert.Contains("XFractionToMeters(0.5) -> 200", RandomMap.Calls);
        Assert.Contains("ZFractionToMeters(0.25) -> 100", RandomMap.Calls);
        Assert.Contains("TriggerEffect_ArmyDeploy(3, 7, Gr_Inf_Spearman, 200,0,100, 1, true)", RandomMap.Calls);
        int spawnTrigger = RandomMap.Calls.FindIndex(call => call.StartsWith("CreateTrigger(UtilsCA_CAMPL_1001_TRIGGER_SPAWN,"));
        // Without a factory the spawn trigger gets priority 4 straight after it is made; the
        // factory case below has no such call.
        Assert.Equal("SetTriggerPriority(4)", RandomMap.Calls[spawnTrigger + 1]);
    }

    [Fact]
    public void CampAtLocPlacesFactoryInRing()
    {
        RMScript script = new RMScript();
        Class camps = new Class("camps");
        MakeCamp(script, "Core_MakeCampAtLoc", AtLocArgs("Ce_Camp", 6.0f, new List<Constraint> { new ClassDistanceConstraint("awayFromCamps", camps, 30.0f) }, -1));
        Assert.Contains("UtilsCA_CAMPL_1001_FACTORY.SetMinDistance(10)", RandomMap.Calls);
        Assert.Contains("UtilsCA_CAMPL_1001_FACTORY.SetMaxDistance(20)", RandomMap.Calls);
        Assert.Contains("UtilsCA_CAMPL_1001_FACTORY.AddConstraint(awayFromCamps)", RandomMap.Calls);
        // The stub places the factory at the given fractions themselves, not in the 10 to 20 meter
        // ring, so the distance condition checks the same point 200,0,100.
        Assert.Contains("UtilsCA_CAMPL_1001_FACTORY.PlaceAtLoc(3, 0.5, 0.25, 1)", RandomMap.Calls);
        Assert.Contains("TriggerCondition_ArmyDistanceToPoint(3, 1, 200,0,100, <, 10)", RandomMap.Calls);
        Assert.DoesNotContain("SetTriggerPriority(4)", RandomMap.Calls);
        int loopTrigger = RandomMap.Calls.FindIndex(call => call.StartsWith("CreateTrigger(UtilsCA_CAMPL_1001_TRIGGER_LOOP,"));
        // The loop trigger's first condition waits 7 s, the last float argument, not the 6 s spawn
        // interval.
        Assert.Equal("TriggerCondition_Timer(7)", RandomMap.Calls[loopTrigger + 1]);
    }
}
