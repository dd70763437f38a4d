/// <summary>
/// Prefab object kinds: root, skinned mesh, not specified, or old.
/// </summary>
public enum PrefabLabObjectType
{
    Root,
    SkinnedMesh,
    NotSpecified,
    Old
}
