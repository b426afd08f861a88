// Stand-in for the OpenIAB (OnePF) billing plugin: the options given to OpenIAB.init.
using System.Collections.Generic;

namespace OnePF
{
    public enum SearchStrategy
    {
        INSTALLER_THEN_BEST_FIT
    }

    public enum OptionsVerifyMode
    {
        VERIFY_EVERYTHING
    }

    public class Options
    {
        public bool checkInventory;
        public string[] prefferedStoreNames;
        public SearchStrategy storeSearchStrategy;
        public OptionsVerifyMode verifyMode;
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    }
}
