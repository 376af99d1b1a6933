/*
 * Builds arithmetic expressions as plain strings by chaining extension calls that append an
 * operator, an optional operand or a bracket; nothing is parsed or checked for balance. For
 * example, Start("a").AddExp("b").Brackets().MultiplyExp("c") yields "(a+b)*c".
 */
namespace WiringAlgo_2_0.Entity
{
    public static class WallPowerExpressionMaker
    {
        public static string Start(string toStart)
        {
            return toStart;
        }

        public static string Start() => string.Empty;

        public static string AddExp(this string ori, string toAdd) => ori + "+" + toAdd;

        public static string SubtractExp(this string ori, string toMin) => ori + "-" + toMin;

        public static string MultiplyExp(this string ori, string toMul) => ori + "*" + toMul;

        public static string DivideExp(this string ori, string toDiv) => ori + "/" + toDiv;

        public static string AddExp(this string ori) => ori + "+";

        public static string SubtractExp(this string ori) => ori + "-";

        public static string MultiplyExp(this string ori) => ori + "*";

        public static string DivideExp(this string ori) => ori + "/";

        /// <summary>
        /// Brackets wraps the whole string built so far, whereas LeftBracket and RightBracket only
        /// append at the end.
        /// </summary>
        public static string Brackets(this string ori) => "(" + ori + ")";

        public static string LeftBracket(this string ori, string toAdd) => ori + "(" + toAdd;

        public static string LeftBracket(this string ori) => ori + "(";

        public static string RightBracket(this string ori, string toAdd) => ori + ")" + toAdd;

        public static string RightBracket(this string ori) => ori + ")";
    }
}
