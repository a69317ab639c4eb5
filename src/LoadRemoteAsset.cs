using UnityEngine;

// Downloaded machine assets are the ones registered in Resources under the machine's name.
public class LoadRemoteAsset : DefaultHandler<LoadRemoteAsset> {
    public bool AssetLoaded(string assetName) {
        return Resources.Load(assetName) != null;
    }
}
