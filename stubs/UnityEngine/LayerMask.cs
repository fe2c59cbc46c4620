// Stand-in for the engine's LayerMask (UnityEngine API), a plain bit mask; no engine code.
namespace UnityEngine
{
    public struct LayerMask
    {
        private int mask;

        public int value
        {
            get => mask;
            set => mask = value;
        }

        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { mask = intVal };
    }
}
