/*
 * Converts server results into a single display shape, TimeCardIssue: matter alerts, OCG
 * compliance issues and OCG violation issues, each tagged with an IssueType. It then reduces those
 * issues to one indicator severity per type. It also flattens OCG issues into their narrative hits
 * and keeps only the hits whose span still matches the entry's description text. The narrative
 * path runs in order: ToTimeCardIssue attaches narratives, ToNarrativesSimplify flattens them by
 * severity, and FilterValidNarratives checks each span against the description.
 */
using ElvaVik.iTimeKeep.SDK.v3.Models;
using iTK_UniversalCore;
using iTimeKeepContracts.v3;
using iTimeKeepContracts.v3.OCG;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace iTimeKeep.Client.ViewModels
{
    public static class TimeCardIssueExtensions
    {
        /// <summary>
        /// Returns the highest severity among OCG issues only, ranked Error over Warning over Info.
        /// Issues of any other type never affect the result.
        /// </summary>
        public static Severity? GetViolationIndicator(this List<TimeCardIssue> issues)
        {
            if (!issues.Any())
            {
                return null;
            }
            // A list with no OCG issue gives null, even if it holds matter errors.
            if (issues.All(x => x.Type != IssueType.OCG))
            {
                return null;
            }
            if (issues.Any(x => x.Type == IssueType.OCG && x.Severity == Severity.Error))
            {
                return Severity.Error;
            }
            if (issues.Any(x => x.Type == IssueType.OCG && x.Severity == Severity.Warning))
            {
                return Severity.Warning;
            }
            if (issues.Any(x => x.Type == IssueType.OCG && x.Severity == Severity.Info))
            {
                return Severity.Info;
            }
            // Reached only when the OCG issues carry a severity outside the three checked values.
            return null;
        }

        /// <summary>
        /// Same ranking as GetViolationIndicator, but over Matter issues, with no separate check
        /// for other types.
        /// </summary>
        public static Severity? GetErrorIndicator(this List<TimeCardIssue> issues)
        {
            if (!issues.Any())
            {
                return null;
            }
            if (issues.Any(x => x.Type == IssueType.Matter && x.Severity == Severity.Error))
            {
                return Severity.Error;
            }
            if (issues.Any(x => x.Type == IssueType.Matter && x.Severity == Severity.Warning))
            {
                return Severity.Warning;
            }
            if (issues.Any(x => x.Type == IssueType.Matter && x.Severity == Severity.Info))
            {
                return Severity.Info;
            }
            return null;
        }

        /// <summary>
        /// True only when the worst OCG severity is Error; the null check keeps a null list from
        /// reaching the Any call in GetViolationIndicator.
        /// </summary>
        public static bool DisplayOcgViolationIndicator(this List<TimeCardIssue> items)
        {
            return items != null && GetViolationIndicator(items).HasValue && GetViolationIndicator(items) == Severity.Error;
        }
        public static bool DisplayErrorIndicator(this List<TimeCardIssue> items)
        {
            return items != null && GetErrorIndicator(items).HasValue && GetErrorIndicator(items) == Severity.Error;
        }

        /// <summary>
        /// Null or empty input gives null, not an empty list; every alert becomes a Matter issue at
        /// Warning, using the alert label and description.
        /// </summary>
        public static List<TimeCardIssue> ToTimeCardIssues(this List<iTimeKeepContracts.v3.MatterAlert> matterAlerts)
        {
            if(matterAlerts.IsNullOrEmpty())
            {
                return null;
            }
            var issues = new List<TimeCardIssue>();
            matterAlerts.ForEach(alert =>
            {
                issues.Add(new TimeCardIssue()
                {
                    Label = alert.AlertLabel,
                    Message = alert.AlertDescription,
                    Severity = Severity.Warning,
                    Type = IssueType.Matter
                });
            });
            return issues;
        }

        /// <summary>
        /// Maps the issue_type text to a label and severity; any value other than "error",
        /// "warning" or "info" keeps the empty label and Error severity set just below.
        /// </summary>
        public static TimeCardIssue ToTimeCardIssue(this iTimeKeepContracts.v3.OCG.ComplianceIssue ocgIssue)
        {
            string label = string.Empty;
            Severity severity = Severity.Error;
            List<OcgNarrativeResult> narratives = null;
            switch (ocgIssue.issue_type)
            {
                case "error":
                    label = "Validation Error";
                    severity = Severity.Error;
                    break;
                case "warning":
                    label = "Validation Warning";
                    severity = Severity.Warning;
                    break;
                case "info":
                    label = "Validation Info";
                    severity = Severity.Info;
                    break;
            }
           
            // Narratives are attached only when the issue has both failing fields and narrative
            // results; otherwise the issue carries null narratives.
            if (ocgIssue.FailingFields.IsNotNullOrEmpty() && ocgIssue.NarrativeResult.IsNotNullOrEmpty())
            {
                narratives = ocgIssue.NarrativeResult;
            }
            return new TimeCardIssue
            {
                Type = IssueType.OCG,
                Severity = severity,
                Label = label,
                Message = ocgIssue.message,
                Narratives = narratives
            };
        }

        /// <summary>
        /// Null or empty input gives null; each violation goes through ToComplianceIssue and then
        /// the single-issue mapping above.
        /// </summary>
        public static List<TimeCardIssue> ToTimeCardIssues(this List<OcgViolationIssue> ocgIssues)
        {
            if(ocgIssues.IsNullOrEmpty())
            {
                return null;
            }
            var issues = new List<TimeCardIssue>();
            ocgIssues.ForEach(item =>
            {
                issues.Add(item.ToComplianceIssue().ToTimeCardIssue());
            });
            return issues;
        }

        /// <summary>
        /// Turns one issue into one entry per narrative, each stamped with the issue's severity; an
        /// issue without narratives yields an empty sequence.
        /// </summary>
        private static IEnumerable<OcgNarrativesIssue> ToNarrativesSimplify(this TimeCardIssue ocgIssues)
        {
            if(!ocgIssues.Narratives.IsNotNullOrEmpty())
            {
                return new List<OcgNarrativesIssue>();
            }
            return ocgIssues.Narratives.Select(x => new OcgNarrativesIssue()
            {
                Severity = ocgIssues.Severity,
                Narrative = x
            });
        }

        public static IEnumerable<OcgNarrativesIssue> ToNarrativesSimplify(this IEnumerable<TimeCardIssue> ocgIssues)
        {
            // Issues are ordered by Severity enum value before flattening, so
            // FilterValidNarratives meets narratives grouped by severity.
            return ocgIssues.OrderBy(x => x.Severity).SelectMany(x => x.ToNarrativesSimplify());
        }

        /// <summary>
        /// Keeps narratives whose span in the description still reads as their word, removing each
        /// matched word from a working copy so later spans are shifted by what was cut before them.
        /// Example with "Met with Bob re deal": "met" at 0–3 matches and is cut, leaving " with Bob
        /// re deal"; "re" at 13–15 has 3 removed before it, so it is checked at 10–12 and matches.
        /// </summary>
        public static IEnumerable<OcgNarrativesIssue> FilterValidNarratives(this IEnumerable<OcgNarrativesIssue> issues, string description)
        {
            // Duplicates with the same severity, span and word collapse to the first; the same
            // span under two severities stays as two entries.
            var groupIssues = issues.GroupBy(x => (x.Severity, x.Narrative.Ends, x.Narrative.Starts, x.Narrative.Word))
                .Select(grp => grp.First());

            var result = new List<OcgNarrativesIssue>();
            // Pairs of original start and removed length; the (0, 0) seed lets the sum below start
            // from zero.
            var indexStarts = new List<(int, int)> { (0 , 0) };
            var newDescription = description;
            foreach (var issue in groupIssues)
            {
                if(issue.Narrative.Starts < issue.Narrative.Ends)
                {
                    var removedBefore = indexStarts.Where(x => x.Item1 <= issue.Narrative.Starts).Sum(x => x.Item2);
                    var starts = issue.Narrative.Starts - removedBefore;
                    // A negative shifted start means earlier cuts passed this span, so it is
                    // skipped.
                    if (starts < 0)
                    {
                        continue;
                    }
                    var endsAt = issue.Narrative.Ends - removedBefore;
                    // Only the description side is lowercased, so a Word that holds capitals never
                    // matches.
                    if(newDescription.Substring(starts, endsAt - starts).ToLower() == issue.Narrative.Word)
                    {
                        newDescription = newDescription.Substring(0, starts) + newDescription.Substring(endsAt, newDescription.Length - endsAt);
                        indexStarts.Add((issue.Narrative.Starts, issue.Narrative.Word.Length));
                        result.Add(issue);
                    }
                }
            }
            // Results come back in original start order, not in processing order.
            return result.OrderBy(x => x.Narrative.Starts);
        }
    }
}
