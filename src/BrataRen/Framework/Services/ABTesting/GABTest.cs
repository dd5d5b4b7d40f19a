namespace BrataRen.Framework.Services.ABTesting {
    /// <summary>
    /// An A/B test that a user entered.
    /// </summary>
    public struct GABTest {
    }
}
