/*
 * Picks a building prefab for one tile node at a time from a named group of candidates.
 * GetBuildingFromGroup returns the building it last chose again for as long as that choice has no
 * spawn delay. Otherwise it draws at random among entries that are unlocked and either have no
 * delay or have finished their cooldown, and it records the spawn time of a delayed pick.
 * ResetSelectedBuilding forces a fresh draw. Cooldowns are kept in a static list keyed by building
 * name, so all groups share them.
 */
using System;
using UnityEngine;

[Serializable]
public class BuildingGroup
{
    [Serializable]
    public class BuildingData
    {
        public string 		name;
        public GameObject 	prefab;
        public bool			isLocked;
        public float		spawnDelay = 0.0f;

    }

    public string 		name;

    /// <summary>
    /// Holds the last choice, which later calls reuse until ResetSelectedBuilding clears it, unless
    /// the choice has a positive spawn delay.
    /// </summary>
    private BuildingData			building = null;
    public BuildingData[] 			buildingData;

    /// <summary>
    /// Created by the first SetSpawnTime call; while it is null, every building may spawn.
    /// </summary>
    private static ArrayList		spawnData = null;

    public GameObject GetBuildingFromGroup()
    {
        if(building != null && building.spawnDelay <= 0.0f) {
            return building.prefab;
        }

        ArrayList validBuildings = new ArrayList();
        foreach(BuildingData data in buildingData)
        {
            // A locked entry is skipped unless ToyBomberSettings.IsToyUnlocked reports its name as
            // unlocked.
            if(data.isLocked && !ToyBomberSettings.IsToyUnlocked(data.name)) {
                continue;
            }
            if(data.spawnDelay <= 0.0f || CanSpawn(data.name)) {
                validBuildings.Add(data);
            }
        }

        if (validBuildings.Count > 0) {
            // Integer Random.Range excludes its upper bound, so with three valid entries n is 0, 1
            // or 2.
            int n = UnityEngine.Random.Range(0, validBuildings.Count);
            building = validBuildings[n] as BuildingData;
            // A delayed pick starts its cooldown here, and because its delay is above zero the
            // next call draws again instead of reusing it.
            if(building.spawnDelay > 0.0f) {
                SetSpawnTime(building.name, building.spawnDelay);
            }
            return building.prefab;
        }

        // Null when every entry is locked or cooling down; the caller then places nothing for that
        // node.
        return null;
    }

    public void ResetSelectedBuilding()
    {
        building = null;
    }

    private static bool CanSpawn(string iBuildingName)
    {
        if(spawnData == null) {
            return true;
        }

        foreach(SpawnData data in spawnData)
        {
            if(data.buildingName == iBuildingName) {
                // For example, a building spawned at 10 s with a delay of 5 s may spawn again from
                // 15 s.
                return ((data.lastSpawnTime + data.spawnDelay) <= Time.time);
            }
        }
        return true;
    }

    private static void SetSpawnTime(string iBuildingName,float iSpawnDelay)
    {
        if(spawnData == null) {
            spawnData = new ArrayList();
        }

        foreach(SpawnData data in spawnData)
        {
            if(data.buildingName == iBuildingName) {
                data.lastSpawnTime = Time.time;
                data.spawnDelay = iSpawnDelay;
                return;
            }
        }
        spawnData.Add(new SpawnData(iBuildingName, Time.time, iSpawnDelay));
    }

    private class SpawnData
    {
        public string buildingName;
        public float	lastSpawnTime;
        public float 	spawnDelay;

        public SpawnData(string iBuildingName,float iLastSpawnTime,float iSpawnDelay)
        {
            buildingName = iBuildingName;
            lastSpawnTime = iLastSpawnTime;
            spawnDelay = iSpawnDelay;
        }
    }
}
