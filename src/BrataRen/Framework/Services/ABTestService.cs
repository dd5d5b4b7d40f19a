using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Database;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BrataRen.Framework.Services {
    /// <summary>
    /// Delegate used to configure A/B testing
    /// </summary>
    public delegate bool ConfigurationFunction();
}

namespace BrataRen.Framework.Services.ABTesting {
    /// <summary>
    /// Delegate returns if a variant is valid or not.
    /// </summary>
    public delegate bool VariantValidationHandler(JObject variant);

    /// <summary>
    /// Defines the test entry check.
    /// </summary>
    public delegate bool TestEntryChecker();

    /// <summary>
    /// Define test entered handler.
    /// </summary>
    public delegate void TestEntryHandler(GABTest test);

    /// <summary>
    /// Defines the A/B Testing Service used by the framework.
    /// </summary>
    public interface IABTesting : IProvider {
        
        /// <summary>
        /// Gets the active test.
        /// </summary>
        /// <value>The active test.</value>
        GABTest? activeTest { get; }

        /// <summary>
        /// Gets a value indicating whether this instance has active test.
        /// </summary>
        /// <value><c>true</c> if this instance has active test; otherwise, <c>false</c>.</value>
        bool hasActiveTest { get; }

        /// <summary>
        /// Checks if requesting test is possible or not.
        /// It needs to ask the database for a test AND at least one sample test needs to be set.
        /// </summary>
        /// <returns><c>true</c>, if request test was canned, <c>false</c> otherwise.</returns>
        bool CanRequestTest();

        /// <summary>
        /// Raised when a variant is selected and the entry is triggered.
        /// </summary>
        event TestEntryHandler OnEnterTest;

        /// <summary>
        /// Requests the test from the database.
        /// </summary>
        void RequestTest(System.Action completionCallback);
    }
}
