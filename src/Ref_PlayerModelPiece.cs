/*
 * Awake pairs each ModelPieces value with the serialized renderer at the same index. Then, for
 * every model listed in newPieces, it hides the paired original and instantiates the replacement
 * beside it, skinned to rootBone and the original's bones.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ref_PlayerModelPiece : MonoBehaviour
{
    public enum ModelPieces { HEAD,LEFT_ARM,LEFT_FOOT,LEFT_HAND,LEGS,RIGHT_ARM,RIGHT_FOOT,RIGHT_HAND,TORSO};
    ModelPieces[] pieces = { ModelPieces.HEAD, ModelPieces.LEFT_ARM, ModelPieces.LEFT_FOOT, ModelPieces.LEFT_HAND, ModelPieces.LEGS, ModelPieces.RIGHT_ARM, ModelPieces.RIGHT_FOOT, ModelPieces.RIGHT_HAND, ModelPieces.TORSO };

    Dictionary<ModelPieces, SkinnedMeshRenderer> modelPiece_Dictionary;
    [SerializeField] SkinnedMeshRenderer[] meshRenderers;
    [SerializeField]Transform rootBone;

    public ModelPieces_SO newPieces;    

    private void Awake()
    {
        SwapAll();
    }

    public void SwapAll()
    {
        modelPiece_Dictionary = new Dictionary<ModelPieces, SkinnedMeshRenderer>();
        for (int i = 0; i < pieces.Length; i++)
        {
            // meshRenderers must follow the order of pieces and hold at least nine entries, or
            // this indexes past its end.
            modelPiece_Dictionary.Add(pieces[i], meshRenderers[i]);
        }
        if (newPieces != null)
        {

            foreach (Model piece in newPieces.models)
            {
                swap(modelPiece_Dictionary[piece.type],piece.skinnedMeshRenderer);
            }
        }
    }

    void swap(SkinnedMeshRenderer original,SkinnedMeshRenderer newSkin)
    {
        original.gameObject.SetActive(false);
       SkinnedMeshRenderer skinnedMeshRenderer= Instantiate(newSkin, original.gameObject.transform.parent);
        skinnedMeshRenderer.rootBone = rootBone;
        // Reusing the original's bone array makes the new mesh follow the same skeleton.
        skinnedMeshRenderer.bones = original.bones;
       

    }

}
