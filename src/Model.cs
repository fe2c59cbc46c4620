using UnityEngine;

/// <summary>
/// A model piece and the renderer that replaces it.
/// </summary>
[System.Serializable]
public class Model
{
    public Ref_PlayerModelPiece.ModelPieces type;
    public SkinnedMeshRenderer skinnedMeshRenderer;
}
