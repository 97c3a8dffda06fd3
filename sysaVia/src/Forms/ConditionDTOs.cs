/*
 * Plain data carriers that pair an equation and its empty value with the question, data section or
 * repeatable container it acts on. The subclass alone tells the kind of equation, and only the
 * filter kind carries more data.
 */
namespace sysaVia.Forms
{
    /// <summary>
    /// An equation from a question's settings and the question it acts on.
    /// </summary>
    public abstract class QuestionConditionDTO
    {
        public int QuestionId { get; set; }
        public string Equation { get; set; }
        public string EmptyValue { get; set; }
    }

    public class VisConditionDTO : QuestionConditionDTO { }

    public class CalcConditionDTO : QuestionConditionDTO { }

    public class TextConditionDTO : QuestionConditionDTO { }

    /// <summary>
    /// FilterBy holds the FILTERBY settings value that goes with the FILTER equation, and may be
    /// empty.
    /// </summary>
    public class FilterConditionDTO : QuestionConditionDTO
    {
        public string FilterBy { get; set; }
    }

    /// <summary>
    /// Section conditions name their target by SectionId instead of QuestionId.
    /// </summary>
    public abstract class SectionConditionDTO
    {
        public int SectionId { get; set; }
        public string Equation { get; set; }
        public string EmptyValue { get; set; }
    }

    public class VisSectionConditionDTO : SectionConditionDTO { }

    /// <summary>
    /// Container conditions name their target by RepeatableSectionId.
    /// </summary>
    public abstract class ContainerConditionDTO
    {
        public int RepeatableSectionId { get; set; }
        public string Equation { get; set; }
        public string EmptyValue { get; set; }
    }

    public class VisContainerConditionDTO : ContainerConditionDTO { }
}
