/*
 * Defines an empty class whose constructor does nothing.
 */
namespace Game.CodeTemplates
{
	public class TemplateClass
	{
		public TemplateClass() 
		{
		}
	}
}
