/*
 * A trophy with a completed flag, exposed as a virtual property that subclasses may override.
 */
namespace GARRETRA
{
    public class Trophy
    {
        protected bool _isCompleted;

        public virtual bool IsCompleted
        {
            get
            {
                return _isCompleted;
            }
            set
            {
                _isCompleted = value;
            }
        }
    }
}
