/*
 * Contract for text abbreviation expansion: initialising from text, registering abbreviations,
 * looking up a shortcut and phrase, and evaluating text at a cursor position.
 */
using System;
using System.Collections.Generic;

namespace iTimeKeep.Client.Services
{
  using System.Collections.Concurrent;
  using iTimeKeepContracts.v3;

  public interface IAbbreviationsService
  {
    void Init(string text);

    Tuple<string, int> EvaluateAbbreviations(string text, int cursorPosition);

    ConcurrentDictionary<string, string> ExpandingAbbreviations { get; }

    void InformAbbreviationsToUse(List<ExpadingAbbreviation> abbreviations);
    (string Shortcut, string Phrase) GetShortcutAndPhrase(string text);
  }
}
