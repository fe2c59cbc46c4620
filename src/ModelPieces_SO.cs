/*
 * A Create-menu asset holding an array of Model entries.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Model Pieces")]
public class ModelPieces_SO : ScriptableObject
{
    public Model[] models;
}
