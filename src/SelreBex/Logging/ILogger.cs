/*
 * Receiver of L items; Logger<L> calls Add once for each broadcast item.
 */
namespace SelreBex.Logging;

public interface ILogger<L> 
{
    void Add(L data);
}
