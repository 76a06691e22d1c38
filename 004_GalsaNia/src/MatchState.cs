/// <summary>
/// Bit values, where 3 means both a symbol and a match.
/// </summary>
internal enum MatchState
{
    HasSymbol = 1,
    HasMatch = 2,
    HasSymbolAndMatch = HasSymbol | HasMatch
}
