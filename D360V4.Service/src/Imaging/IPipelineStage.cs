/*
 * Rendering contract: a pipeline holds an ordered list of stages and renders PipelineData, each
 * stage transforming input data into output data.
 */
using System.Collections.Generic;

namespace D360V4.Service.Imaging
{
	public interface IPipeline 
	{
		List<IPipelineStage> Stages { get; }

		PipelineData Render();
	}

	public interface IPipelineStage
	{
		bool Bypass { get; set; }

		bool ValidateParameters(out string theErrorMessage);

		PipelineData Render(PipelineData theInputData);
	}
}
