// Stand-in for IModule of an audio library's WPF demo application, which no registry serves:
// the contract under which the program's module scan finds its modules.
namespace NAudioWpfDemo
{
    public interface IModule
    {
    }
}
