/*
 * Default QA severities: error or warning, each either fixed or changeable.
 */
namespace RentaZo.QA;

public enum QADefaultSeverity
{
	Error_Fixed,
	Error_CanChange,
	Warning_Fixed,
	Warning_CanChange
}
