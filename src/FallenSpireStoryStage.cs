public enum FallenSpireStoryStage
{
    /// <summary>
    /// Every value is explicit, so reordering or inserting members cannot shift existing numbers.
    /// Values rise in story order from 0 to 33.
    /// </summary>
    StoryNotActive = 0, //don't change for simple pile-driven save compatibility
    SurveyInitialSignal = 1, //don't change for simple pile-driven save compatibility

    SurveyForFirstShard = 2, //don't change for simple pile-driven save compatibility
    RecoverFirstShard = 3, //don't change for simple pile-driven save compatibility

    SurveyForRefugeeShipSignal = 4, //don't change for simple pile-driven save compatibility
    SurveyForRefugeeShip = 5, //don't change for simple pile-driven save compatibility
    RecoverRefugeeShip = 6, //don't change for simple pile-driven save compatibility

    /// <summary>
    /// Each city uses a block of four values: signal, survey, recover, build. City n's signal is 3
    /// + 4n, e.g. the second city starts at 11 and the fifth at 23.
    /// </summary>
    SurveyForFirstCityShardSignal = 7, //don't change for simple pile-driven save compatibility
    SurveyForFirstCityShard = 8, //don't change for simple pile-driven save compatibility
    RecoverFirstCityShard = 9, //don't change for simple pile-driven save compatibility
    BuildFirstCityToLevel2 = 10,

    SurveyForSecondCityShardSignal = 11, //don't change for simple pile-driven save compatibility
    SurveyForSecondCityShard = 12, //don't change for simple pile-driven save compatibility
    RecoverSecondCityShard = 13, //don't change for simple pile-driven save compatibility
    BuildSecondCity = 14,

    SurveyForThirdCityShardSignal = 15, //don't change for simple pile-driven save compatibility
    SurveyForThirdCityShard = 16, //don't change for simple pile-driven save compatibility
    RecoverThirdCityShard = 17, //don't change for simple pile-driven save compatibility
    BuildThirdCity = 18,

    SurveyForFourthCityShardSignal = 19, //don't change for simple pile-driven save compatibility
    SurveyForFourthCityShard = 20, //don't change for simple pile-driven save compatibility
    RecoverFourthCityShard = 21, //don't change for simple pile-driven save compatibility
    BuildFourthCity = 22,

    SurveyForFifthCityShardSignal = 23, //don't change for simple pile-driven save compatibility
    SurveyForFifthCityShard = 24, //don't change for simple pile-driven save compatibility
    RecoverFifthCityShard = 25, //don't change for simple pile-driven save compatibility
    BuildFifthCity = 26, //don't change for simple pile-driven save compatibility

    /// <summary>
    /// After the fifth city ends at 26, the steps run singly from 27 up to FinalShowdown at 33, the
    /// highest value.
    /// </summary>
    BuildGalacticCapitol = 27, //don't change for simple pile-driven save compatibility
    SurveyForCoreShardSignal = 28, //don't change for simple pile-driven save compatibility
    SurveyForCoreShard = 29, //don't change for simple pile-driven save compatibility
    RecoverCoreShard = 30, //don't change for simple pile-driven save compatibility
    BuildExoGalacticTransceiver = 31, //don't change for simple pile-driven save compatibility
    EstablishExoGalacticTransit = 32, //don't change for simple pile-driven save compatibility

    FinalShowdown = 33 //don't change for simple pile-driven save compatibility
    //That's it!  We end with the showdown.
}
