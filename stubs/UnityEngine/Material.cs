// Stand-in for the Unity engine's Material: colour properties kept by Shader.PropertyToID id (names map to ids).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Dictionary<int, Color> _colors = new Dictionary<int, Color>();

        public Color GetColor(int nameID)
        {
            return _colors.TryGetValue(nameID, out Color color) ? color : default(Color);
        }

        public void SetColor(int nameID, Color color)
        {
            _colors[nameID] = color;
        }

        public void SetColor(string propertyName, Color color)
        {
            SetColor(Shader.PropertyToID(propertyName), color);
        }

        internal override Object Clone()
        {
            var copy = (Material)base.Clone();
            copy._colors = new Dictionary<int, Color>(_colors);
            return copy;
        }
    }
}
