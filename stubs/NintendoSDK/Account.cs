// Stand-in for the Nintendo SDK's nn.account (not here); only what src/ calls: src/cIOManager.cs keeps a user id,
// which stays empty because no user is signed in.
namespace nn.account
{
    public struct Uid
    {
    }
}
