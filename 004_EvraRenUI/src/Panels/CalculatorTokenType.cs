/*
 * Kinds of calculator tokens: operations, functions and constants.
 */
namespace EvraRen.UI.Panels {
    public enum CalculatorTokenType {
        Operation,
        Function,
        Constant
    }
}
