// A plain stand-in for the game engine's random-map API, which is not part of this project.
// It keeps every call the script makes, in order, as one line of RandomMap.Calls, and does only
// what the script needs back: IDs, unit positions, map variables and the scenario's objects.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

public abstract class RandomMap
{
    /// <summary>
    /// The map is square, this many meters a side.
    /// </summary>
    internal const float MapSizeMeters = 400.0f;

    public static List<string> Calls = new List<string>();
    public static Dictionary<string, string> Variables = new Dictionary<string, string>();
    internal static List<float[]> m_UnitPositions = new List<float[]>();
    internal static int m_NextObjectDefID;
    private static int m_NextArmyID;
    private static int m_NextTriggerID;
    private static string[] m_ScenarioLines = new string[0];

    /// <summary>
    /// Each new script starts a new map: what the last one kept is emptied.
    /// </summary>
    protected RandomMap()
    {
        Calls.Clear();
        Variables.Clear();
        m_UnitPositions.Clear();
        m_NextObjectDefID = 0;
        m_NextArmyID = 0;
        m_NextTriggerID = 0;
        m_ScenarioLines = new string[0];
    }

    public abstract void Main();

    /// <summary>
    /// Keeps one call as "Name(arg, arg, ...)", numbers in the invariant culture.
    /// </summary>
    internal static void Keep(string strCall, params object[] args)
    {
        Calls.Add(strCall + "(" + string.Join(", ", args.Select(arg => Convert.ToString(arg, CultureInfo.InvariantCulture))) + ")");
    }

    /// <summary>
    /// Keeps one call with " -> result" after it and gives the result back.
    /// </summary>
    internal static T KeepResult<T>(T result, string strCall, params object[] args)
    {
        Keep(strCall, args);
        Calls[Calls.Count - 1] += " -> " + Convert.ToString(result, CultureInfo.InvariantCulture);
        return result;
    }

    public static void SetStatusText(string strText, float nProgress)
    {
        Keep(nameof(SetStatusText), strText, nProgress);
    }

    public static string VariableGet(string strName, string strDefault)
    {
        return KeepResult(Variables.GetValueOrDefault(strName, strDefault), nameof(VariableGet), strName, strDefault);
    }

    /// <summary>
    /// Reads the scenario file: one external object a line, "name protounit player x z", with x and
    /// z as map fractions.
    /// </summary>
    public static void InitializeFromScenario(string strFile)
    {
        Keep(nameof(InitializeFromScenario), strFile);
        m_ScenarioLines = File.ReadAllLines(strFile);
    }

    /// <summary>
    /// Places each object of the scenario, in file order, in cClass.
    /// </summary>
    public static ExternalObjectSet PlaceExternalObjects(Class cClass, float nDistance)
    {
        ExternalObjectSet objectSet = new ExternalObjectSet();
        foreach (string strLine in m_ScenarioLines)
        {
            string[] parts = strLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            ObjectDef objectDef = new ObjectDef(parts[0]);
            objectDef.AddItem(parts[1], 1, 0.0f);
            objectDef.AddToClass(cClass);
            objectDef.PlaceAtLoc(int.Parse(parts[2]), float.Parse(parts[3], CultureInfo.InvariantCulture), float.Parse(parts[4], CultureInfo.InvariantCulture), 1);
            objectSet.ObjectList.Add(new KeyValuePair<string, ObjectDef>(parts[0], objectDef));
        }
        return KeepResult(objectSet, nameof(PlaceExternalObjects), cClass, nDistance);
    }

    public static void SetSkipBeautify(bool bSkip)
    {
        Keep(nameof(SetSkipBeautify), bSkip);
    }

    public static void GetTerrain(string strName)
    {
        Keep(nameof(GetTerrain), strName);
    }

    public static int CreateArmy(int playerID, string strName)
    {
        return KeepResult(m_NextArmyID++, nameof(CreateArmy), playerID, strName);
    }

    public static void AddUnitsToArmy(int playerID, int armyID, int objectDefID)
    {
        Keep(nameof(AddUnitsToArmy), playerID, armyID, objectDefID);
    }

    /// <summary>
    /// Gives where a placed unit stands, in meters.
    /// </summary>
    public static void GetUnitPosition(int unitID, out float x, out float z)
    {
        x = m_UnitPositions[unitID][0];
        z = m_UnitPositions[unitID][1];
        Keep(nameof(GetUnitPosition), unitID, x, z);
    }

    /// <summary>
    /// Gives a point in meters as the "x,y,z" location string that triggers take.
    /// </summary>
    public static string GetTriggerLocationString(float x, float z)
    {
        return KeepResult(string.Format(CultureInfo.InvariantCulture, "{0},0,{1}", x, z), nameof(GetTriggerLocationString), x, z);
    }

    public static float XFractionToMeters(float nFraction)
    {
        return KeepResult(nFraction * MapSizeMeters, nameof(XFractionToMeters), nFraction);
    }

    public static float ZFractionToMeters(float nFraction)
    {
        return KeepResult(nFraction * MapSizeMeters, nameof(ZFractionToMeters), nFraction);
    }

    /// <summary>
    /// Places a grouping (a set of objects laid out together) named strName, turned by nRotation
    /// degrees.
    /// </summary>
    public static void PlaceGrouping(int playerID, string strGrouping, float x, float z, string strName, Class cClass, float nRotation)
    {
        Keep(nameof(PlaceGrouping), playerID, strGrouping, x, z, strName, cClass, nRotation);
    }

    /// <summary>
    /// Makes a trigger and gives its ID; the Trigger* and SetTrigger* calls after it belong to it.
    /// </summary>
    public static int CreateTrigger(string strName, bool bActive, bool bRunImmediately, bool bLoop = false, int nPriority = 0, bool bOption1 = false, bool bOption2 = false)
    {
        return KeepResult(m_NextTriggerID++, nameof(CreateTrigger), strName, bActive, bRunImmediately, bLoop, nPriority, bOption1, bOption2);
    }

    public static void SetTriggerActive(bool bActive)
    {
        Keep(nameof(SetTriggerActive), bActive);
    }

    public static void SetTriggerPriority(int nPriority)
    {
        Keep(nameof(SetTriggerPriority), nPriority);
    }

    public static void TriggerCondition_Timer(float nSeconds)
    {
        Keep(nameof(TriggerCondition_Timer), nSeconds);
    }

    public static void TriggerCondition_ArmyDistanceToPoint(int playerID, int armyID, string strLoc, string strOperator, float nDistance)
    {
        Keep(nameof(TriggerCondition_ArmyDistanceToPoint), playerID, armyID, strLoc, strOperator, nDistance);
    }

    public static void TriggerCondition_PlayerUnitCount(int playerID, string strProtoUnit, string strOperator, int nCount)
    {
        Keep(nameof(TriggerCondition_PlayerUnitCount), playerID, strProtoUnit, strOperator, nCount);
    }

    public static void TriggerCondition_QuestVarCheck(string strQuestVar, string strOperator, int nValue)
    {
        Keep(nameof(TriggerCondition_QuestVarCheck), strQuestVar, strOperator, nValue);
    }

    public static void TriggerCondition_PlayerPopulation(int playerID, string strOperator, int nCount)
    {
        Keep(nameof(TriggerCondition_PlayerPopulation), playerID, strOperator, nCount);
    }

    public static void TriggerEffect_ArmyMove(int playerID, int armyID, string strLoc, string strAttackMove, int loopTriggerID = -1)
    {
        Keep(nameof(TriggerEffect_ArmyMove), playerID, armyID, strLoc, strAttackMove, loopTriggerID);
    }

    public static void TriggerEffect_ArmyDeploy(int playerID, int armyID, string strProtoUnit, string strLoc, int nCount, string strKeepAttackers)
    {
        Keep(nameof(TriggerEffect_ArmyDeploy), playerID, armyID, strProtoUnit, strLoc, nCount, strKeepAttackers);
    }

    public static void TriggerEffect_FireEvent(int triggerID)
    {
        Keep(nameof(TriggerEffect_FireEvent), triggerID);
    }

    public static void TriggerEffect_ArmySetStance(int playerID, int armyID, string strStance)
    {
        Keep(nameof(TriggerEffect_ArmySetStance), playerID, armyID, strStance);
    }

    public static void TriggerEffect_ModifyProtounit(int playerID, string strProtoUnit, ModifyProtoUnitFields field, float nValue)
    {
        Keep(nameof(TriggerEffect_ModifyProtounit), playerID, strProtoUnit, field, nValue);
    }

    public static void TriggerEffect_QuestVarSet(string strQuestVar, int nValue)
    {
        Keep(nameof(TriggerEffect_QuestVarSet), strQuestVar, nValue);
    }
}

public enum ModifyProtoUnitFields
{
    Hitpoints,
    HandBonusVsAbstractInfantry,
    HandHackDps,
    HandPierceDps,
    HandCrushDps,
    HandDivineDps,
    RangedPierceDps
}

public class Class
{
    private readonly string m_Name;

    public Class(string strName)
    {
        m_Name = strName;
    }

    public override string ToString()
    {
        return m_Name;
    }
}

public class Area
{
    private readonly string m_Name;
    internal readonly float m_X;
    internal readonly float m_Z;

    /// <summary>
    /// An area centred on x, z, as map fractions.
    /// </summary>
    public Area(string strName, float x, float z)
    {
        m_Name = strName;
        m_X = x;
        m_Z = z;
    }

    public override string ToString()
    {
        return m_Name;
    }
}

public class Constraint
{
    private readonly string m_Name;

    protected Constraint(string strName)
    {
        m_Name = strName;
    }

    public override string ToString()
    {
        return m_Name;
    }
}

public class EdgeDistanceConstraint : Constraint
{
    public EdgeDistanceConstraint(string strName, Area area, float nDistance) : base(strName)
    {
    }
}

public class ClassDistanceConstraint : Constraint
{
    public ClassDistanceConstraint(string strName, Class cClass, float nDistance) : base(strName)
    {
    }
}

/// <summary>
/// What a set of objects to place is: its calls are kept as "Name.Method(args)".
/// </summary>
public class ObjectDef
{
    public int mID;
    private readonly string m_Name;
    private readonly Dictionary<int, int> m_UnitPlacedOfPlayer = new Dictionary<int, int>();

    public ObjectDef(string strName)
    {
        m_Name = strName;
        mID = RandomMap.m_NextObjectDefID++;
    }

    public override string ToString()
    {
        return m_Name;
    }

    public void AddItem(string strProtoUnit, int nCount, float nClusterDistance)
    {
        RandomMap.Keep(m_Name + ".AddItem", strProtoUnit, nCount, nClusterDistance);
    }

    public void AddToClass(Class cClass)
    {
        RandomMap.Keep(m_Name + ".AddToClass", cClass);
    }

    public void AddConstraint(Constraint constraint)
    {
        RandomMap.Keep(m_Name + ".AddConstraint", constraint);
    }

    public void SetMinDistance(float nDistance)
    {
        RandomMap.Keep(m_Name + ".SetMinDistance", nDistance);
    }

    public void SetMaxDistance(float nDistance)
    {
        RandomMap.Keep(m_Name + ".SetMaxDistance", nDistance);
    }

    /// <summary>
    /// Places nCount units for the player where the area is centred.
    /// </summary>
    public void PlaceInArea(int playerID, Area area, int nCount)
    {
        RandomMap.Keep(m_Name + ".PlaceInArea", playerID, area, nCount);
        Place(playerID, area.m_X, area.m_Z, nCount);
    }

    /// <summary>
    /// Places nCount units for the player at x, z, as map fractions.
    /// </summary>
    public void PlaceAtLoc(int playerID, float x, float z, int nCount)
    {
        RandomMap.Keep(m_Name + ".PlaceAtLoc", playerID, x, z, nCount);
        Place(playerID, x, z, nCount);
    }

    /// <summary>
    /// Gives the ID of the unit placed last for the player, or -1 when none was.
    /// </summary>
    public int GetUnitPlacedOfPlayer(int playerID)
    {
        return RandomMap.KeepResult(m_UnitPlacedOfPlayer.GetValueOrDefault(playerID, -1), m_Name + ".GetUnitPlacedOfPlayer", playerID);
    }

    /// <summary>
    /// Gives each unit the next unit ID and its position in meters.
    /// </summary>
    private void Place(int playerID, float x, float z, int nCount)
    {
        for (int i = 0; i < nCount; i++)
        {
            m_UnitPlacedOfPlayer[playerID] = RandomMap.m_UnitPositions.Count;
            RandomMap.m_UnitPositions.Add(new[] { x * RandomMap.MapSizeMeters, z * RandomMap.MapSizeMeters });
        }
    }
}

public class ExternalObjectSet
{
    public List<KeyValuePair<string, ObjectDef>> ObjectList = new List<KeyValuePair<string, ObjectDef>>();

    public override string ToString()
    {
        return ObjectList.Count + " objects";
    }
}

public class TerrainData
{
}

public class AnimalCollective
{
}

public enum TerrainPickerRegionType
{
}
