/*
 * Builds a map from a scenario file and provides two helpers that set up enemy camps. Main loads
 * the scenario named by the "scenarioFile" variable, places external objects, and then calls
 * PostInitSetup for the human player's starting army and unit changes. Each camp builder creates a
 * deploy army, may place a factory unit, and wires timed triggers that deploy units at the spawn
 * point and can send them to a target location. The trigger condition and effect calls take no
 * trigger ID, so each one binds to the trigger created most recently, and the order of calls
 * matters. Both builders share m_CurrentCampIndex to give each camp unique object, army and
 * trigger names.
 */
using System.Collections.Generic;

public partial class RMScript : RandomMap
{
    /// <summary>
    /// Places one factory anywhere in spawnArea and returns the ID of the looping spawn trigger. It
    /// returns -1 before creating anything when the area is null or no factory unit is given. The
    /// edge and class distance constraints are added only when their distances are above zero.
    /// </summary>
    private int Core_MakeCampInArea(int playerID, string strFactoryUnit, string strDeployUnit, float nStartDelay, float nSpawnInterval, string strTargetLoc, bool bForceArmy, Class cSpawnerClass, Area spawnArea, float nEdgeDist, float nClassDist, string strCampGrouping, float offsetX, float offsetZ, bool bRotate, string strReqQuestVar, int MaintainCount, int nPredefinedArmyID)
        {
            if (spawnArea == null || string.IsNullOrEmpty(strFactoryUnit))
                return -1;
            float spawnerLocX = 0.0f;
            float spawnerLocZ = 0.0f;
            string campPrefix = "UtilsCA_CAMPA_";
            string keepAttackers = "true";
            string spawnGroupLoc = null;
            int triggerID_ArmySendMove = -1;
            int triggerID_SpawnerLoop = -1;
            int triggerID_CampSpawner = -1;
            // A caller can pass an existing army; -1 means a fresh deploy army is created under
            // this camp's name.
            int armyId_CampDeploy = nPredefinedArmyID;
            if (armyId_CampDeploy == -1)
                armyId_CampDeploy = CreateArmy(playerID, campPrefix + m_CurrentCampIndex + "_ARMY_DEPLOY");
            ObjectDef campSpawnerDef = new ObjectDef(campPrefix + m_CurrentCampIndex + "_FACTORY");
            campSpawnerDef.AddItem(strFactoryUnit, 1, 0.0f);
            campSpawnerDef.AddToClass(cSpawnerClass);
            if (nEdgeDist > 0.0f)
            {
                Constraint edgeConstraint = new EdgeDistanceConstraint(campPrefix + m_CurrentCampIndex + "_EDGE", spawnArea, nEdgeDist);
                campSpawnerDef.AddConstraint(edgeConstraint);
            }
            if (nClassDist > 0.0f)
            {
                Constraint classConstraint = new ClassDistanceConstraint(campPrefix + m_CurrentCampIndex + "_CLASS", cSpawnerClass, nClassDist);
                campSpawnerDef.AddConstraint(classConstraint);
            }
            campSpawnerDef.PlaceInArea(playerID, spawnArea, 1);
            // The spawn point is read back from the unit that was actually placed, not from the
            // area, so deployments happen at the factory itself.
            GetUnitPosition(campSpawnerDef.GetUnitPlacedOfPlayer(playerID), out spawnerLocX, out spawnerLocZ);
            spawnGroupLoc = GetTriggerLocationString(spawnerLocX, spawnerLocZ);
            // The spawn army holds only the factory, so the spawn trigger below can check that
            // this army is still within 10 units of the factory's spot.
            int armyId_CampSpawn = CreateArmy(playerID, campPrefix + m_CurrentCampIndex + "_ARMY_SPAWN");
            AddUnitsToArmy(playerID, armyId_CampSpawn, campSpawnerDef.mID);
            if (!string.IsNullOrEmpty(strCampGrouping))
                UtilsAH_AddGrouping(playerID, strCampGrouping, spawnerLocX + offsetX, spawnerLocZ + offsetZ, campPrefix, m_CurrentCampIndex, bRotate);
            if (!string.IsNullOrEmpty(strTargetLoc))
            {
                if (bForceArmy)
                {
                    // This loop trigger re-sends the deploy army to the target every 19 seconds,
                    // so troops that stray or stop still head for the target. Its ID is passed to
                    // the move effect below, which binds to it.
                    triggerID_SpawnerLoop = CreateTrigger(campPrefix + m_CurrentCampIndex + "_TRIGGER_LOOP", false, false, true);
                    TriggerCondition_Timer(19.0f);
                    TriggerEffect_ArmyMove(playerID, armyId_CampDeploy, strTargetLoc, "true");
                }
                // The move trigger has no condition of its own and fires only through the spawn
                // trigger. When bForceArmy is false, triggerID_SpawnerLoop is still -1 when it is
                // passed to the move effect.
                triggerID_ArmySendMove = CreateTrigger(campPrefix + m_CurrentCampIndex + "_TRIGGER_MOVE", false, false);
                TriggerEffect_ArmyMove(playerID, armyId_CampDeploy, strTargetLoc, "true", triggerID_SpawnerLoop);
            }
            // The spawn trigger fires only when every condition added after it holds: the timer,
            // an optional factory proximity check, an optional unit cap, an optional quest
            // variable, the population limit and the global ATTACK_COMPLETE flag.
            triggerID_CampSpawner = CreateTrigger(campPrefix + m_CurrentCampIndex + "_TRIGGER_SPAWN", true, false, true);
            TriggerCondition_Timer(nSpawnInterval);
            if (armyId_CampSpawn > -1)
                TriggerCondition_ArmyDistanceToPoint(playerID, armyId_CampSpawn, spawnGroupLoc, "<", 10.0f);
            if (MaintainCount > 0)
                TriggerCondition_PlayerUnitCount(playerID, strDeployUnit, "<", MaintainCount);
            if (!string.IsNullOrEmpty(strReqQuestVar))
                TriggerCondition_QuestVarCheck(strReqQuestVar, "==", 0);
            TriggerCondition_PlayerPopulation(playerID, "<", m_MaxPopAllowed);
            // A nonzero ATTACK_COMPLETE quest variable stops spawning in every camp built by
            // either method, because they all check it.
            TriggerCondition_QuestVarCheck("ATTACK_COMPLETE", "==", 0);
            // Each firing deploys one strDeployUnit into the deploy army at the spawn point. It
            // then fires the move trigger so the new unit heads to the target.
            TriggerEffect_ArmyDeploy(playerID, armyId_CampDeploy, strDeployUnit, spawnGroupLoc, 1, keepAttackers);
            if (triggerID_ArmySendMove > -1)
                TriggerEffect_FireEvent(triggerID_ArmySendMove);
            // With a start delay, the spawn trigger is switched off, and a separate one-time START
            // trigger turns it back on through FireEvent after nStartDelay. With a delay of zero,
            // the spawn trigger is live from the start.
            if (nStartDelay > 0.0f)
            {
                RandomMap.SetTriggerActive(false);
                CreateTrigger(campPrefix + m_CurrentCampIndex + "_TRIGGER_START", true, false);
                TriggerCondition_Timer(nStartDelay);
                TriggerEffect_FireEvent(triggerID_CampSpawner);
            }
            // The index is bumped only on success, so the first camp uses names such as
            // "UtilsCA_CAMPA_1001_FACTORY" and the next one uses 1002.
            m_CurrentCampIndex++;
            return triggerID_CampSpawner;
        }

        /// <summary>
        /// Works like Core_MakeCampInArea but anchors the camp at a point, with an optional
        /// factory, caller-supplied constraints and a caller-chosen loop delay instead of the fixed
        /// 19 seconds.
        /// </summary>
        private int Core_MakeCampAtLoc(int playerID, string strFactoryUnit, string strDeployUnit, float nStartDelay, float nSpawnInterval, string strTargetLoc, bool bForceArmy, Class cSpawnerClass, float locX, float locZ, string strCampGrouping, float offsetX, float offsetZ, bool bRotate, string strReqQuestVar, int MaintainCount, List<Constraint> factoryConstraints, float minFactoryDistance, float maxFactoryDistance, float nLoopDelay, int nPredefinedArmyID)
        {
            float spawnerLocX = 0.0f;
            float spawnerLocZ = 0.0f;
            string campPrefix = "UtilsCA_CAMPL_";
            string keepAttackers = "true";
            string spawnGroupLoc = null;
            int triggerID_ArmySendMove = -1;
            int triggerID_SpawnerLoop = -1;
            int triggerID_CampSpawner = -1;
            int armyId_CampSpawn = -1;
            int armyId_CampDeploy = nPredefinedArmyID;
            if (armyId_CampDeploy == -1)
                armyId_CampDeploy = CreateArmy(playerID, campPrefix + m_CurrentCampIndex + "_ARMY_DEPLOY");
            if (!string.IsNullOrEmpty(strFactoryUnit))
            {
                ObjectDef campSpawnerDef = new ObjectDef(campPrefix + m_CurrentCampIndex + "_FACTORY");
                campSpawnerDef.AddItem(strFactoryUnit, 1, 0.0f);
                // The factory lands between minFactoryDistance and maxFactoryDistance from (locX,
                // locZ), within any extra constraints passed in.
                campSpawnerDef.SetMinDistance(minFactoryDistance);
                campSpawnerDef.SetMaxDistance(maxFactoryDistance);
                campSpawnerDef.AddToClass(cSpawnerClass);
                if (factoryConstraints != null)
                {
                    foreach (Constraint constraint in factoryConstraints)
                        campSpawnerDef.AddConstraint(constraint);
                }
                campSpawnerDef.PlaceAtLoc(playerID, locX, locZ, 1);
                GetUnitPosition(campSpawnerDef.GetUnitPlacedOfPlayer(playerID), out spawnerLocX, out spawnerLocZ);
                spawnGroupLoc = GetTriggerLocationString(spawnerLocX, spawnerLocZ);
                armyId_CampSpawn = CreateArmy(playerID, campPrefix + m_CurrentCampIndex + "_ARMY_SPAWN");
                AddUnitsToArmy(playerID, armyId_CampSpawn, campSpawnerDef.mID);
            }
            else
            {
                // Without a factory, locX and locZ are treated as map fractions and converted to
                // meters. No spawn army exists in that case, so the proximity condition on the
                // spawn trigger is skipped.
                spawnerLocX = XFractionToMeters(locX);
                spawnerLocZ = ZFractionToMeters(locZ);
                spawnGroupLoc = GetTriggerLocationString(spawnerLocX, spawnerLocZ);
            }
            if (!string.IsNullOrEmpty(strCampGrouping))
                UtilsAH_AddGrouping(playerID, strCampGrouping, spawnerLocX + offsetX, spawnerLocZ + offsetZ, campPrefix, m_CurrentCampIndex, bRotate);
            if (!string.IsNullOrEmpty(strTargetLoc))
            {
                if (bForceArmy)
                {
                    triggerID_SpawnerLoop = CreateTrigger(campPrefix + m_CurrentCampIndex + "_TRIGGER_LOOP", false, false, true);
                    // nLoopDelay sets how often the deploy army is sent to the target again. The
                    // in-area builder always uses 19 seconds.
                    TriggerCondition_Timer(nLoopDelay);
                    TriggerEffect_ArmyMove(playerID, armyId_CampDeploy, strTargetLoc, "true");
                }
                triggerID_ArmySendMove = CreateTrigger(campPrefix + m_CurrentCampIndex + "_TRIGGER_MOVE", false, false);
                TriggerEffect_ArmyMove(playerID, armyId_CampDeploy, strTargetLoc, "true", triggerID_SpawnerLoop);
            }
            triggerID_CampSpawner = CreateTrigger(campPrefix + m_CurrentCampIndex + "_TRIGGER_SPAWN", true, false, true);
            // Spawn triggers that fire every 5 seconds or less get priority 4; slower ones keep
            // the default.
            if (nSpawnInterval <= 5.0f)
                RandomMap.SetTriggerPriority(4);
            TriggerCondition_Timer(nSpawnInterval);
            if (armyId_CampSpawn > -1)
                TriggerCondition_ArmyDistanceToPoint(playerID, armyId_CampSpawn, spawnGroupLoc, "<", 10.0f);
            if (MaintainCount > 0)
                TriggerCondition_PlayerUnitCount(playerID, strDeployUnit, "<", MaintainCount);
            if (!string.IsNullOrEmpty(strReqQuestVar))
                TriggerCondition_QuestVarCheck(strReqQuestVar, "==", 0);
            TriggerCondition_PlayerPopulation(playerID, "<", m_MaxPopAllowed);
            TriggerCondition_QuestVarCheck("ATTACK_COMPLETE", "==", 0);
            TriggerEffect_ArmyDeploy(playerID, armyId_CampDeploy, strDeployUnit, spawnGroupLoc, 1, keepAttackers);
            if (triggerID_ArmySendMove > -1)
                TriggerEffect_FireEvent(triggerID_ArmySendMove);
            if (nStartDelay > 0.0f)
            {
                RandomMap.SetTriggerActive(false);
                CreateTrigger(campPrefix + m_CurrentCampIndex + "_TRIGGER_START", true, false);
                TriggerCondition_Timer(nStartDelay);
                TriggerEffect_FireEvent(triggerID_CampSpawner);
            }
            m_CurrentCampIndex++;
            return triggerID_CampSpawner;
        }

    private Class playerGroupingClass = new Class("player Grouping");

        /// <summary>
        /// Reports load progress through the status text. If scenarioFile is empty, it shows a
        /// failure message and returns before any terrain or objects are set up.
        /// </summary>
        public override void Main()
        {
            UtilsGT_PreInit();
            RandomMap.SetStatusText("", 0.01f);
            string scenarioFile = RandomMap.VariableGet("scenarioFile", "");
            if (string.IsNullOrEmpty(scenarioFile))
            {
                RandomMap.SetStatusText("Failed to load. Invalid scenarioFile.", 1.0f);
                return;
            }
            // The default terrain is applied before the scenario loads.
            GetTerrain(m_DefaultTerrain);
            RandomMap.InitializeFromScenario(scenarioFile);
            RandomMap.SetSkipBeautify(true);
            Class questTargetClass = new Class("questTargets");
            ClassDistanceConstraint questTargetConstraint = new ClassDistanceConstraint("quest target constraint", questTargetClass, 30.0f);
            // External objects are placed into questTargetClass, and the returned set is later
            // searched for the starting unit.
            ExternalObjectSet externalObjectsPlaced = PlaceExternalObjects(questTargetClass, 0.0f);
            // UtilsGT_Init runs only after the scenario and external objects are in place.
            UtilsGT_Init();
            FinishMapVisuals();
            PostInitSetup(externalObjectsPlaced);
            RandomMap.SetStatusText("Done.", 1.0f);
        }

        private void FinishMapVisuals()
        {
        }

        /// <summary>
        /// Every external object keyed "StartingUnit" joins the human player's P1_START_UNIT army.
        /// A trigger is then created that sets that army to the Defensive stance.
        /// </summary>
        private void PostInitSetup(ExternalObjectSet objSet)
        {
            int startingArmy = CreateArmy(m_HumanPlayerID, "P1_START_UNIT");
            foreach (KeyValuePair<string, ObjectDef> entry in objSet.ObjectList)
            {
                if (entry.Key == "StartingUnit")
                {
                    RandomMap.AddUnitsToArmy(m_HumanPlayerID, startingArmy, entry.Value.mID);
                    CreateTrigger("SCRIPT_SET_STANCE", true, true, false, 4, false, false);
                    TriggerEffect_ArmySetStance(m_HumanPlayerID, startingArmy, "Defensive");
                }
            }
            float modValue = -0.2f;
            // Player 2's Gr_Inf_Spearman receives the same -0.2 for all four melee DPS values.
            UtilsCT_ModifyUnitMeleeDPS(2, "Gr_Inf_Spearman", modValue, modValue, modValue, modValue);
            // HERO_BUFFS applies two protounit changes for the human player's Ce_QG_Comontorios: a
            // 2.0 hand bonus against abstract infantry, and a Hitpoints value of 500.
            CreateTrigger("HERO_BUFFS", true, true);
            TriggerEffect_ModifyProtounit(m_HumanPlayerID, "Ce_QG_Comontorios", ModifyProtoUnitFields.HandBonusVsAbstractInfantry, 2.0f);
            TriggerEffect_ModifyProtounit(m_HumanPlayerID, "Ce_QG_Comontorios", ModifyProtoUnitFields.Hitpoints, 500.0f);
        }

        private string m_PopupTextResourceBonus = "{61954}";

        public Dictionary<string, TerrainData> terrainList = new Dictionary<string, TerrainData>();
        private int m_CurrentCTTriggerIndex = 1001;
        private int m_CurrentCHTriggerIndex = 1001;
        private int m_TechStatusActive = 2;
        private int m_TechStatusObtainable = 1;
        private int[] m_TechData_Start = new int[8] { 74, 113, 780, 833, 1916, 1420, 1576, 2364 };

        private int[,] m_TechData_Age = new int[8, 3] { { 0, 1, 2 }, { 110, 111, 112 }, { 773, 774, 775 }, { 830, 831, 832 }, { 1917, 1918, 1919 }, { 1483, 1418, 1419 }, { 1573, 1574, 1575 }, { 2365, 2366, 2367 } };
        private int[,] m_TechData_ChampionAge = new int[8, 3] { { 0, 1498, 1179 }, { 110, 111, 112 }, { 1777, 1499, 1181 }, { 1757, 1500, 1180 }, { 1917, 1992, 1993 }, { 1483, 1501, 1505 }, { 1744, 1646, 1648 }, { 2365, 2467, 2468 } };
        private int[,] m_TechData_DummyAge = new int[8, 3] { { -1, -1, -1 }, { 442, 443, 444 }, { -1, -1, -1 }, { -1, -1, -1 }, { -1, -1, -1 }, { 1484, -1, -1 }, { -1, -1, -1 }, { -1, -1, -1 } };

        private int _gtCurrentTrackingIndex = 1001;
        private readonly int _gtLevelsPerTier = 5;

        private readonly int _gtMaxPlayerLevel = 40;
        /// <summary>
        /// The three nugget arrays each hold five values, so any index into them must stay between
        /// 0 and 4.
        /// </summary>
        private readonly float[] _gtNuggetHp = new[] { 150.0f, 180.0f, 225.0f, 450.0f, 700.0f };
        private readonly float[] _gtNuggetMeleeDps = new[] { 0.18f, 0.18f, 0.27f, 0.55f, 0.7f };
        private readonly float[] _gtNuggetRangedDps = new[] { 0.15f, 0.15f, 0.27f, 0.55f, 0.7f };
        private readonly string _gtNuggetGuardianUnit = "Nugget_Guardian";
        private int _gtPlayerLevel;
        private readonly string _gtPlayerTier = "GT_PlayerTier";
        private readonly int _gtStartingPlayerLevel = 20;

        /// <summary>
        /// Shared by both camp builders; each successful call advances it by one, so names from
        /// different camps never collide.
        /// </summary>
        private int m_CurrentCampIndex = 1001;
        private int m_CurrentGroupIndex = 1001;
        private int m_CurrentForceCompleteIndex = 1;
        private int m_CurrentObjectIndex = 1;
        private int m_CurrentAreaIndex = 1;

        /// <summary>
        /// Spawn triggers deploy only while the player's population is below this limit.
        /// </summary>
        int m_MaxPopAllowed = 180;
        private string m_DefaultTerrain = "Greek Inland";
        public Dictionary<TerrainPickerRegionType, AnimalCollective> animalList = new Dictionary<TerrainPickerRegionType, AnimalCollective>();

        /// <summary>
        /// Used as the player for the starting army, its stance trigger and the hero buffs.
        /// </summary>
        int m_HumanPlayerID = 1;
}
