[System.Serializable]
public struct StatStruct
{
    public Stats.Stat statKey;
    public float value;
}
