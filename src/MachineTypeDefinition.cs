using UnityEngine;

[System.Serializable]
public class MachineTypeDefinition : ScriptableObject
{
  private static MachineTypeDefinition _current;
  public static MachineTypeDefinition Current
  {
    get
    {
      if (_current == null || _current.name != SlotsEngine.Instance.machine.type.ToString())
      {
        string resourcePath = "prefabs/MachineTypeDefinitions/" + SlotsEngine.Instance.machine.type.ToString();

        MachineTypeDefinition machineTypeDefinition = Resources.Load(resourcePath, typeof(MachineTypeDefinition)) as MachineTypeDefinition;

        _current = machineTypeDefinition;
      }
      return _current;
    }
  }

  [Header("FreeSpinUIs")]
  public GameObject[] freeSpinUIPrefabs;
}
