/*
 * Registers the custom functions on an Expressive expression so equations can call them by the
 * name each function reports, such as HourDiff, SUM or IsInsidePolygon.
 */
using Expressive;

namespace valdeLio.Automations
{
    public static  class MyExpressiveExtensions
    {
        /// <summary>
        /// ExpressiveEvaluator calls this on each new Expression before evaluating, so a new
        /// IFunction class is only usable in equations once it is registered here.
        /// </summary>
        public static void AddAllFunctions(this Expression e)
        {
            e.RegisterFunction(new HourDiffFunction());
            e.RegisterFunction(new MinuteDiffFunction());
            e.RegisterFunction(new DayDiffFunction());
            e.RegisterFunction(new LastFunction());
            e.RegisterFunction(new FirstFunction());
            e.RegisterFunction(new SumFunction());
            e.RegisterFunction(new StrContains());
            e.RegisterFunction(new StrLengthFunction());
            e.RegisterFunction(new StrIndexOfFunction());
            e.RegisterFunction(new StrLastIndexOfFunction());
            e.RegisterFunction(new StrSubstringFunction());
            e.RegisterFunction(new InsidePolygonFunction());
            e.RegisterFunction(new DistanceBetweenPolygonFunction());
            e.RegisterFunction(new DistanceBetweenPointsFunction());
            e.RegisterFunction(new DistanceBetweenLinePointFunction());
        }
    }
}
