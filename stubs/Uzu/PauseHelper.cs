// Stand-in for the Uzu framework's PauseHelper: pause flags kept as a bit mask.
namespace Uzu
{
    public class PauseHelper
    {
        private int _mask;

        public bool IsPaused(int flag)
        {
            return (_mask & flag) != 0;
        }

        public void Pause(int flag)
        {
            _mask |= flag;
        }

        public void Unpause(int flag)
        {
            _mask &= ~flag;
        }
    }
}
