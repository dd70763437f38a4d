using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Singleton registry of ally definitions keyed by allyName; hero definitions come from resources,
/// friend definitions are built at runtime by addAlly.
/// </summary>
public class AllyManager {
  private static AllyManager _instance;
  private Dictionary<string, AllyDefinition> _allyDefinitions;
  public static List<string> SEASON_ONE_ALLIES = new List<string>() {"Furno", "Breeze", "Bulk", "Rocka"};
  public static List<string> SEASON_TWO_ALLIES = new List<string>() {"Evo", "Stormer", "Surge"};
  public static List<string> FAKE_FRIEND_NAMES = new List<string>() {"FRANK", "RODRIGUEZ", "I.R.WINGMAN", "TRILLIAN", "ROBOKING", "RHINOBOY2002",
                                                                     "TURBOGIRL007", "SUPERBOT99", "MEGAHERO21", "ZAPPERMCGHEE", "STORMERRULES", "MRINVINCIBLE"};


  private GameObject mainAllyInstance;

  public AllyManager() {
    _allyDefinitions = new Dictionary<string, AllyDefinition>();

    // A later definition with the same allyName overwrites an earlier one.
    foreach (AllyDefinition copy in ResourceLoader.Instance.allyDefinitions) {
      // Verify that we aren't loading a season 2 ally (unless we're enabled)
      if ( !GameFacade.DO_ENABLE_SEASON_TWO_ALLIES && SEASON_TWO_ALLIES.Contains(copy.allyName) ) continue;

      _allyDefinitions[copy.allyName] = copy;
    }
  }

  /// <summary>
  /// Created lazily on first access, which is also when the resource definitions are read.
  /// </summary>
  public static AllyManager Instance {
    get {
      if (_instance == null) {
        _instance = new AllyManager();
      }
      return _instance;
    }
  }

  void OnDestroy() {
    _instance = null;
  }


  public void generateFakeTestingFriend(string name) {
    string[] weapons = Facades<WeaponFacade>.Instance.getWeaponNames(false);
    string[] armours = Facades<ArmourFacade>.Instance.getArmourNames(false);

    // The int overload of Random.Range excludes its maximum, so the level is 5 to 40 and every
    // index stays inside its array.
    addAlly(name, armours[Random.Range(0, armours.Length)], weapons[Random.Range(0, weapons.Length)], Random.Range(5, 41));
  }

  /// <summary>
  /// Add a new ally to the game
  /// </summary>
  /// <param name="allyName">The name of the ally</param>
  /// <param name="armourId">Armour to use</param>
  /// <param name="weaponId">Weapon to use</param>
  /// <param name="level">Level of the ally</param>
  public void addAlly(string allyName, string armourId, string weaponId, int level) {
    // Nothing is registered when the armour lookup fails, so the name stays free.
    AllyDefinition allyDef = new AllyDefinition(allyName);
    ArmourDefinition armourDef = Facades<ArmourFacade>.Instance.GetArmour(armourId);

    // Invalid armour id
    if (armourDef == null) {
      if (Debug.isDebugBuild) {
        Debug.LogWarning("Could not add friend [" + allyName + "], because armour [" + armourId + "] could not be found!");
      }
      return;
    }

    // Health, speed and attack bonus all come from the armour, so two friends with the same armour
    // differ only by level and weapon.
    allyDef.allyType      = AllyType.LEGO_ID_FRIEND;
    allyDef.prefabLocation   = armourDef.prefabLocation;
    allyDef.hdPrefabLocation = armourDef.hdPrefabLocation;
    allyDef.baseHealth    = armourDef.defenseProperties.health;
    
    // Customizing friends in BTD saved off of the armour's energy attack bonus, but the armour definitions
    // uses ranged attack damage, which should be saved.
    allyDef.baseArmourAttackBonus = armourDef.attackAlterations.rangedAttackDamage;
    allyDef.baseSpeed     = (int)armourDef.defenseProperties.speed;
    allyDef.primaryArmourDefenseProperties = armourDef.defenseProperties;
    allyDef.primaryArmourAttackAlterations = armourDef.attackAlterations;

    // Set the ally's level
    allyDef.setAlliesLevel(level);
    
    // Set the primary weapon
    allyDef.changePrimaryWeapon(weaponId);

    // Add the ally to the list of allies
    _allyDefinitions[allyName] = allyDef;
  }

  public AllyDefinition GetRandomHero() {
    // Verify that we have a dictionary and that it has heroes
    if (_allyDefinitions == null || _allyDefinitions.Count <= 0) return null;

    List<AllyDefinition> heroesOnly = new List<AllyDefinition>();
    foreach (AllyDefinition defn in _allyDefinitions.Values) {
      // Friends are excluded, so only heroes can be picked.
      if (defn.allyType == AllyType.LEGO_ID_FRIEND) continue;
      heroesOnly.Add(defn);
    }

    return heroesOnly[Random.Range(0, heroesOnly.Count)];
  }

  public AllyDefinition GetAlly(string name) {
    // Unknown names fall back to the first season one hero, which must therefore be loaded.
    if (!_allyDefinitions.ContainsKey(name)) return _allyDefinitions[SEASON_ONE_ALLIES[0]]; // if the ally is not in the definitions, then just return the first season one ally

    return _allyDefinitions[name];
  }

  public AllyDefinition getAllyFromArmourName(string armourName) {
    // Cheap check first, so non-ally armour names skip the scan.
    if (!AllyDefinition.isArmourAllyArmour(armourName)) {
      return null;
    }
    foreach (AllyDefinition defn in _allyDefinitions.Values) {
      if (armourName == defn.getAllyArmourName()) {
        return defn;
      }
    }
    return null;
  }

  public void deleteAlly(string name) {
    if (!_allyDefinitions.ContainsKey(name)) return;

    _allyDefinitions.Remove(name);
  }

  public string[] getAllAllyNames() {
    string[] allyNames = new string[_allyDefinitions.Count];
    int nameIter = 0;

    // Order follows dictionary enumeration, so callers should not rely on it.
    foreach (string key in _allyDefinitions.Keys) {
      allyNames[nameIter++] = key;
    }

    return allyNames;
  }

  public List<AllyDefinition> getAllAllies() {
    List<AllyDefinition> allAllies = new List<AllyDefinition>();

    foreach (AllyDefinition def in _allyDefinitions.Values) {
      allAllies.Add(def);
    }

    return allAllies;
  }

  public GameObject Spawn(string name) {
    if (!_allyDefinitions.ContainsKey(name)) {
      if (Debug.isDebugBuild) {
        Debug.LogWarning("AllyManager: Cannot find ally [" + name + "]");
      }
      return null;
    }

    AllyDefinition def = _allyDefinitions[name];
    // Spawned at the player's position first; an assigned ally position then overrides it.
    GameObject instance = def.Instantiate(PlayerController.Instance.gameObject.transform.position, Quaternion.identity);

    // The ally spawned is the main character
    if( Facades<PlayerDataFacade>.Instance == null || Facades<PlayerDataFacade>.Instance.currentAllyName == name) {
      mainAllyInstance = instance;
    }

    PlayerAlly ally = instance.GetComponent<PlayerAlly>();
    // the player ally should always have a position set in A1, otherwise they have a spawn position that overrides.
    if (ally.allyPosition != null) {
      instance.transform.position = ally.allyPosition.allyPositionTransform.position;
    }
    return instance;
  }

  public GameObject getAllyInstance() {
    return mainAllyInstance;
  }

  /// <summary>
  /// Only spawned allies are moved; the rest have no instance to clamp.
  /// </summary>
  public void resetAllyPositions() {
    foreach (AllyDefinition def in _allyDefinitions.Values) {
      if (def.IsSpawned == false) continue;

      GameObject instance = def.getCurrentInstance();
      PlayerAlly ally = instance.GetComponent<PlayerAlly>();
      ally.clampToAllyPosition();
    }
  }

  public void despawnAllAlliesExceptMainAlly() {
    string mainAllyName = Facades<PlayerDataFacade>.Instance.currentAllyName;

    foreach (AllyDefinition def in _allyDefinitions.Values) {
      if (def.IsSpawned == false) continue;
      // The current main ally is kept and all other spawned allies are removed without effects.
      if (mainAllyName == def.allyName) continue;

      GameObject instance = def.getCurrentInstance();
      PlayerAlly ally = instance.GetComponent<PlayerAlly>();
      ally.dieQuietly();
    }
  }

  public void clearPrefabs() {
    // Main ally instance has its own little bit of code to handle clearing
    if (mainAllyInstance != null) {
      // The main instance is destroyed here, then each definition clears its own prefabs.
      GameObject.Destroy(mainAllyInstance);
      mainAllyInstance = null;
    }

    // Clear out all the prefabs
    foreach (AllyDefinition def in _allyDefinitions.Values) {
      def.clearPrefabs();
    }
  }

  /// <summary>
  /// Friends have no fixed names, so only hero types add entries; a type listed twice adds its
  /// names twice.
  /// </summary>
  public static string[] GetAllyNames(AllyType[] types) {
    List<string> allyNames = new List<string>();

    // For each type of allies, add them to the big list
    foreach (AllyType type in types) {
      switch (type) {
        case AllyType.SEASON_ONE_HERO:
          allyNames.AddRange(SEASON_ONE_ALLIES);
          break;

        case AllyType.SEASON_TWO_HERO:
          allyNames.AddRange(SEASON_TWO_ALLIES);
          break;
      }
    }

    // Return the array of names
    return allyNames.ToArray();
  }

  public static AllyType getAllyType(string allyName) {
    foreach (string name in SEASON_ONE_ALLIES) {
      if (name == allyName) {
        return AllyType.SEASON_ONE_HERO;
      }
    }
    foreach (string name in SEASON_TWO_ALLIES) {
      if (name == allyName) {
        return AllyType.SEASON_TWO_HERO;
      }
    }
    // Any name outside both hero lists, including unknown ones, counts as a friend.
    return AllyType.LEGO_ID_FRIEND;
  }
}
