// Stand-in for the Path Creator asset's EndOfPathInstruction (PathCreation API); no asset code.
namespace PathCreation
{
    public enum EndOfPathInstruction { Loop, Reverse, Stop }
}
