/*
 * On start, hides the original skinned mesh and spawns a replacement mesh under this object. The
 * replacement reuses the original's bone array, so it deforms with the same skeleton.
 */
using UnityEngine;

public class HandSwapTest : MonoBehaviour
{
    [SerializeField] private SkinnedMeshRenderer skinnedMeshRendererPrefab;
    [SerializeField] private SkinnedMeshRenderer originalSkinnedMeshRenderer;
    [SerializeField] private Transform rootbone;
    private void Start() {
        originalSkinnedMeshRenderer.gameObject.SetActive(false);
        SkinnedMeshRenderer newSkin = Instantiate(skinnedMeshRendererPrefab, transform);
        newSkin.bones = originalSkinnedMeshRenderer.bones;
        // The root bone comes from the serialized field and is not copied from the original
        // renderer.
        newSkin.rootBone = rootbone;
    }
}
