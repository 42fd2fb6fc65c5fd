public interface IRuneDO
{
}
