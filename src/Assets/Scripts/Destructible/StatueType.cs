// God of a statue; decides what it drops when broken
public enum StatueType
{
    Arkanis,
    Sdruvie,
    Ghalandar,
    Valquiria,
    Arcode,
    Razor
}
