/*
 * Custom Expressive functions callable from equations: date differences, list picking and summing,
 * string queries and geofencing checks. Each reads its arguments by evaluating the parameter
 * expressions against its Variables property. The geofencing functions parse position text through
 * Geolocation and delegate to GeofencingService, returning "Error:" or "Exception:" text rather
 * than throwing, while the date functions fall back to 0 on any error. The list and string
 * functions do not catch, so their exceptions reach the caller, which ExpressiveEvaluator turns
 * into a failed result.
 */
using CSharpFunctionalExtensions;
using Expressive;
using Expressive.Expressions;
using alveTo;
using alveTo.Geofencing;
using System;
using System.Collections.Generic;
using System.Linq;
using Expressive.Functions;

namespace valdeLio.Automations
{
    /// <summary>
    /// Checks whether a position lies inside a polygon; the first argument lists polygon positions
    /// separated by newlines, the second is a single position parsed with ',' as its separator.
    /// </summary>
    class InsidePolygonFunction : IFunction
    {
        public IDictionary<string, object> Variables { get; set; }
        public string Name { get => "IsInsidePolygon";}

        public object Evaluate(IExpression[] parameters, Context context)
        {
            try
            {
                // The casts throw if an argument does not evaluate to a string, for example a bare
                // number; the catch below returns that as "Exception:" text.
                var polygonPositions = (string)parameters[0].Evaluate(Variables);
                var positionStr = (string)parameters[1].Evaluate(Variables);


                var polygon = Polygon.Create(polygonPositions, '\n');
                if (polygon.IsFailure)
                {
                    return $"Error: {polygon.Error}";
                }

                // Position parsing only runs once the polygon is valid, and Map calls the fencing
                // service only when parsing succeeds.
                IGeofencing fencing = new GeofencingService();

                var result = Geolocation.GetPositionFromString(positionStr, ',')
                    .Map(position =>
                    {
                        return fencing.IsInsidePolygon(polygon.Value, position);
                    });

                if (result.IsFailure)
                {
                    return $"Error: {result.Error}";
                }

                return result.Value;

            }
            catch (Exception ex)
            {
                return $"Exception: {ex.Message}";
            }
        }
    }

    /// <summary>
    /// Same parsing as IsInsidePolygon, but returns the fencing service's distance between the
    /// polygon and the position.
    /// </summary>
    class DistanceBetweenPolygonFunction : IFunction
    {
        public IDictionary<string, object> Variables { get; set; }
        public string Name { get => "DistanceBetweenPolygon"; }

        public object Evaluate(IExpression[] parameters, Context context)
        {
            try
            {
                var polygonPositions = (string)parameters[0].Evaluate(Variables);
                var positionStr = (string)parameters[1].Evaluate(Variables);


                var polygon = Polygon.Create(polygonPositions, '\n');
                if (polygon.IsFailure)
                {
                    return $"Error: {polygon.Error}";
                }

                IGeofencing fencing = new GeofencingService();

                var result = Geolocation.GetPositionFromString(positionStr, ',')
                    .Map(position =>
                    {
                        return fencing.DistanceBetween(polygon.Value, position);
                    });

                if (result.IsFailure)
                {
                    return $"Error: {result.Error}";
                }

                return result.Value;

            }
            catch (Exception ex)
            {
                return $"Exception: {ex.Message}";
            }
        }
    }


    /// <summary>
    /// Distance between two positions; the first is parsed with the one-argument parse overload,
    /// the second with ',' as separator.
    /// </summary>
    class DistanceBetweenPointsFunction : IFunction
    {
        public IDictionary<string, object> Variables { get; set; }
        public string Name { get => "DistanceBetweenPoints"; }

        public object Evaluate(IExpression[] parameters, Context context)
        {
            try
            {
                var point1Str = (string)parameters[0].Evaluate(Variables);
                var point2Str = (string)parameters[1].Evaluate(Variables);

                // A bad first point returns before the fencing service is created, so the second
                // point is never parsed.
                var point1 = Geolocation.GetPositionFromString(point1Str);

                if (point1.IsFailure)
                {
                    return $"Error: {point1.Error}";
                }

                IGeofencing fencing = new GeofencingService();

                var result = Geolocation.GetPositionFromString(point2Str, ',')
                    .Map(position =>
                    {
                        return fencing.DistanceBetween(point1.Value, position);
                    });


                if (result.IsFailure)
                {
                    return $"Error: {result.Error}";
                }

                return result.Value;
            }
            catch (Exception ex)
            {
                return $"Exception: {ex.Message}";
            }
        }
    }

    /// <summary>
    /// Distance from a point to the line between two further positions; arguments are point, line
    /// start and line end, each parsed with the one-argument overload.
    /// </summary>
    class DistanceBetweenLinePointFunction : IFunction
    {
        public IDictionary<string, object> Variables { get; set; }
        public string Name { get => "DistanceBetweenLinePoint"; }

        public object Evaluate(IExpression[] parameters, Context context)
        {
            try
            {
                var point = (string)parameters[0].Evaluate(Variables);
                var lineStart = (string)parameters[1].Evaluate(Variables);
                var lineEnd = (string)parameters[2].Evaluate(Variables);

                var pointR = Geolocation.GetPositionFromString(point);
                var lineStartR = Geolocation.GetPositionFromString(lineStart);
                var lineEndR =Geolocation.GetPositionFromString(lineEnd);

                // Combine fails if any of the three parses failed and reports their errors
                // together, so .Value below is only read after all succeed.
                var combine = Result.Combine(pointR,lineStartR,lineEndR);
                if (combine.IsFailure)
                {
                    return $"Error: {combine.Error}";
                }

                IGeofencing fencing = new GeofencingService();

                var result = fencing.DistanceBetween(pointR.Value, lineStartR.Value, lineEndR.Value);


                return result;
            }
            catch (Exception ex)
            {
                return $"Exception: {ex.Message}";
            }
        }
    }

    /// <summary>
    /// Subtracts the second DateTime argument from the first in hours; 18:30 and 16:00 give 2.5,
    /// and swapping them gives -2.5.
    /// </summary>
    class HourDiffFunction : IFunction
    {
        #region  IFunction Implementation
        public IDictionary<string, object> Variables { get; set; }
        public string Name { get { return ("HourDiff"); } }

        public object Evaluate(IExpression[] parameters, Context context)
        {
            // Stays 0.0 when an argument is missing or is not a DateTime, since the index or cast
            // error is swallowed, so bad input looks like no difference.
            double result = 0.0;
            try
            {
                object greater = parameters[0].Evaluate(Variables);
                object less = parameters[1].Evaluate(Variables);

                result = (((DateTime)greater) - ((DateTime)less)).TotalHours;
            }
            catch
            {
            }
            
            return (double)result;

        }
        #endregion
    }

    /// <summary>
    /// As HourDiff but in minutes, so 18:30 and 16:00 give 150; errors give 0.
    /// </summary>
    class MinuteDiffFunction : IFunction
    {
        #region  IFunction Implementation
        public IDictionary<string, object> Variables { get; set; }
        public string Name { get { return ("MinuteDiff"); } }

        public object Evaluate(IExpression[] parameters, Context context)
        {
            double result = 0.0;
            try
            {
                object greater = parameters[0].Evaluate(Variables);
                object less = parameters[1].Evaluate(Variables);

                result = (((DateTime)greater) - ((DateTime)less)).TotalMinutes;
            }
            catch
            {
            }

            return (double)result;
        }
        #endregion
    }

    /// <summary>
    /// As HourDiff but in days, so a 36-hour gap gives 1.5; errors give 0.
    /// </summary>
    class DayDiffFunction : IFunction
    {
        #region  IFunction Implementation
        public IDictionary<string, object> Variables { get; set; }
        public string Name { get { return ("DayDiff"); } }

        public object Evaluate(IExpression[] parameters, Context context)
        {
            double result = 0.0;
            try
            {
                object greater = parameters[0].Evaluate(Variables);
                object less = parameters[1].Evaluate(Variables);

                result = (((DateTime)greater) - ((DateTime)less)).TotalDays;

            }
            catch
            {
            }

            return (double)result;
        }
        #endregion
    }

    /// <summary>
    /// Returns only the last argument's value; after a question with answers 3, 5 and 7 is
    /// substituted, Last(Q4) becomes Last(3,5,7) and gives 7.
    /// </summary>
    class LastFunction : IFunction
    {
        #region  IFunction Implementation
        public IDictionary<string, object> Variables { get; set; }
        public string Name { get { return ("Last"); } }

        public object Evaluate(IExpression[] parameters, Context context)
        {
            // Earlier arguments are never evaluated; with no arguments Last throws an
            // InvalidOperationException.
            return parameters.Last().Evaluate(Variables);
        }
        #endregion
    }

    /// <summary>
    /// Mirror of Last: First(3,5,7) gives 3 and only the first argument is evaluated.
    /// </summary>
    class FirstFunction : IFunction
    {
        #region  IFunction Implementation
        public IDictionary<string, object> Variables { get; set; }
        public string Name { get { return ("First"); } }

        public object Evaluate(IExpression[] parameters, Context context)
        {
            return parameters.First().Evaluate(Variables);
        }
        #endregion
    }

    /// <summary>
    /// Adds all arguments as doubles; SUM(2+3,4) evaluates its first argument to 5 and gives 9.
    /// </summary>
    class SumFunction : IFunction
    {
        #region  IFunction Implementation
        public IDictionary<string, object> Variables { get; set; }
        public string Name { get { return ("SUM"); } }

        public object Evaluate(IExpression[] parameters, Context context)
        {
            return parameters
                .Select(x => x.Evaluate(Variables))
                .Select(x => Convert.ToDouble(x))
                .Sum();
        }
        #endregion
    }

    /// <summary>
    /// Returns true when the first argument's text contains the second's, compared ordinally and
    /// case-sensitively; both values go through ToString, so numbers work and a null value throws.
    /// </summary>
    class StrContains : IFunction
    {
        #region  IFunction Implementation
        public IDictionary<string, object> Variables { get; set; }
        public string Name { get { return ("StrContains"); } }

        public object Evaluate(IExpression[] parameters, Context context)
        {

            var greater = parameters[0].Evaluate(Variables).ToString();
            var less = parameters[1].Evaluate(Variables).ToString();



            return greater.Contains(less);
        }
        #endregion
    }

    /// <summary>
    /// Length of the argument's text after ToString, so StrLength(12345) gives 5.
    /// </summary>
    class StrLengthFunction : IFunction
    {
        #region  IFunction Implementation
        public IDictionary<string, object> Variables { get; set; }
        public string Name { get { return ("StrLength"); } }

        public object Evaluate(IExpression[] parameters, Context context)
        {

            var str = parameters[0].Evaluate(Variables).ToString();

            return str.Length;
        }
        #endregion
    }

    /// <summary>
    /// Zero-based position of the first occurrence of the second text in the first, or -1 if
    /// absent: StrIndexOf("abcabc","c") gives 2.
    /// </summary>
    class StrIndexOfFunction : IFunction
    {
        #region  IFunction Implementation
        public IDictionary<string, object> Variables { get; set; }
        public string Name { get { return ("StrIndexOf"); } }

        public object Evaluate(IExpression[] parameters, Context context)
        {

            var whole = parameters[0].Evaluate(Variables).ToString();
            var sub = parameters[1].Evaluate(Variables).ToString();

            return whole.IndexOf(sub);
        }
        #endregion
    }

    /// <summary>
    /// As StrIndexOf but finds the last occurrence: StrLastIndexOf("abcabc","c") gives 5.
    /// </summary>
    class StrLastIndexOfFunction : IFunction
    {
        #region  IFunction Implementation
        public IDictionary<string, object> Variables { get; set; }
        public string Name { get { return ("StrLastIndexOf"); } }

        public object Evaluate(IExpression[] parameters, Context context)
        {

            var whole = parameters[0].Evaluate(Variables).ToString();
            var sub = parameters[1].Evaluate(Variables).ToString();

            return whole.LastIndexOf(sub);
        }
        #endregion
    }

    /// <summary>
    /// Text from the zero-based start index to the end: StrSubstring("abcdef",2) gives "cdef".
    /// </summary>
    class StrSubstringFunction : IFunction
    {
        #region  IFunction Implementation
        public IDictionary<string, object> Variables { get; set; }
        public string Name { get { return ("StrSubstring"); } }

        public object Evaluate(IExpression[] parameters, Context context)
        {

            var whole = parameters[0].Evaluate(Variables).ToString();
            // The unboxing cast only accepts a boxed int, so a double such as 2.0 throws
            // InvalidCastException; a start beyond the text length makes Substring throw.
            var start = (int)parameters[1].Evaluate(Variables);


            return whole.Substring(start);
        }
        #endregion
    }
}
