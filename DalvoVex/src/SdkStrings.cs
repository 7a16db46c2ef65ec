/*
 * Holds four public string fields, with no behaviour or defaults.
 */
using DalvoVex;

public class SdkStrings
{
    public string FirstValue;

    public string SecondValue;

    public string ThirdValue;

    public string FourthValue;
}
