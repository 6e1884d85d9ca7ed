// Stand-in for AutoMapper.Extensions.ExpressionMapping (not served by any package registry here).
// A plain stand-in: the project's only caller (161's UserMigrationLogRepository) registers expression
// mapping but maps objects alone, never an expression, so the registration adds nothing to the
// configuration it is handed.
namespace AutoMapper.Extensions.ExpressionMapping
{
	public static class MapperExpressionExtensions
	{
		public static IMapperConfigurationExpression AddExpressionMapping(this IMapperConfigurationExpression config)
		{
			return config;
		}
	}
}
