/*
 * Returns the MachineTypeDefinition loaded from prefabs/MachineTypeDefinitions/<current machine
 * type>, reloading whenever the cached asset's name differs from that type. The asset holds
 * free-spin UI prefabs.
 */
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

        _current = Resources.Load(resourcePath, typeof(MachineTypeDefinition)) as MachineTypeDefinition;
      }
      return _current;
    }
  }

  [Header("FreeSpinUIs")]
  public GameObject[] freeSpinUIPrefabs;
}
