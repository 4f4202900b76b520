/*
 * Two enums naming role bones and renderers, each starting with None.
 */
namespace ZenmeNia
{
	public enum TallenorRoleBoneID
	{
		None,
		Root,
		Head,
		Body
	}

	public enum TallenorRoleRendererID
	{
		None,
		Head,
		Body,
		Eyelash,
		EyeBall,
		EyeBrow
	}
}
