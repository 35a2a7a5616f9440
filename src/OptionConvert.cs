public class OptionConvert
{
}
