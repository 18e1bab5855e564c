// Stand-in for the Vuforia AR runtime, written from its callers in src: not that runtime. It starts when asked; no camera is opened.
namespace Vuforia
{
    public class VuforiaRuntime
    {
        private static VuforiaRuntime _instance;

        public static VuforiaRuntime Instance { get { return _instance ?? (_instance = new VuforiaRuntime()); } }

        public bool HasInitialized { get; private set; }

        public void InitVuforia()
        {
            HasInitialized = true;
        }
    }
}
