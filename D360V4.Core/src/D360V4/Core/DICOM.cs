/*
 * Defines DICOM standard UIDs, all under the 1.2.840.10008 root, as public string constants, and
 * maps many of them to readable descriptions through four lookup tables. Each table is built the
 * first time its property is read. GetUIDDescription is the public entry to those tables: it
 * searches them in a fixed order and returns the first description it finds, or an empty string.
 * MetaSOPClassContainsSOPClass says, for the two print management meta SOP classes, whether a
 * given SOP class belongs to them. Two enums and three integer ids supply the values callers use
 * for media profiles, query levels and storage commitment messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace D360V4.Core
{
    /// <summary>
    /// Summary description for DICOMConstants.
    /// </summary>
    public static class DICOM
    {
        #region Standard UID Definitions
        //   These are used as Application Entity titles.
        public const string APPLICATION_CONTEXT_NAME = "1.2.840.10008.3.1.1.1";
        public const string PRINT_SOP_INSTANCE = "1.2.840.10008.5.1.1.17";
        //   These are used as Transfer Syntax Universal IDs.
        public const string EXPLICIT_BIG_ENDIAN_TRANSFER_SYNTAX = "1.2.840.10008.1.2.2";
        /// <summary>
        /// Transfer syntax UIDs say how a dataset is encoded. Every one of them is a public const,
        /// so the compiler copies the literal into each calling assembly, and a changed value takes
        /// effect there only after that assembly is rebuilt. GetUIDDescription finds these values
        /// by whole-key lookup in the TransferSyntaxes table, not by prefix.
        /// </summary>
        public const string EXPLICIT_LITTLE_ENDIAN_TRANSFER_SYNTAX = "1.2.840.10008.1.2.1";
        /// <summary>
        /// The implicit little endian value is the prefix of every other transfer syntax value
        /// here; for example "1.2.840.10008.1.2" begins "1.2.840.10008.1.2.1". Only whole-string
        /// comparison, as the SortedList lookups use, keeps them apart. A StartsWith test against
        /// this constant would match them all.
        /// </summary>
        public const string IMPLICIT_LITTLE_ENDIAN_TRANSFER_SYNTAX = "1.2.840.10008.1.2";
        /// <summary>
        /// Holds the same string as
        /// JPEG_COMPRESSION_LOSSLESS_NONHIERARCHICAL_FIRSTORDER_PREDICTION_TRANSFER_SYNTAX, so the
        /// two names are interchangeable in comparisons, and GetUIDDescription returns the
        /// first-order prediction description for either. Only the other name is added to
        /// TransferSyntaxes, because SortedList.Add throws ArgumentException on a key already
        /// present. For the same reason, one switch cannot list both names as case labels; the
        /// compiler rejects them as duplicates.
        /// </summary>
        public const string LOSSLESS_JPEG_COMPRESSION_TRANSFER_SYNTAX = "1.2.840.10008.1.2.4.70";
        public const string JPEG_COMPRESSION_BASELINE_TRANSFER_SYNTAX = "1.2.840.10008.1.2.4.50";
        public const string JPEG_COMPRESSION_EXTENDED_TRANSFER_SYNTAX = "1.2.840.10008.1.2.4.51";
        /// <summary>
        /// Lossless non-hierarchical JPEG (4.57) and its first-order prediction variant (4.70) are
        /// separate keys with separate descriptions. The 4.70 value is the one shared with
        /// LOSSLESS_JPEG_COMPRESSION_TRANSFER_SYNTAX.
        /// </summary>
        public const string JPEG_COMPRESSION_LOSSLESS_NONHIERARCHICAL_TRANSFER_SYNTAX = "1.2.840.10008.1.2.4.57";
        public const string JPEG_COMPRESSION_LOSSLESS_NONHIERARCHICAL_FIRSTORDER_PREDICTION_TRANSFER_SYNTAX = "1.2.840.10008.1.2.4.70";
        /// <summary>
        /// JPEG-LS pair: 4.80 is the lossless form and 4.81 the near-lossless form. Both are
        /// registered with their own descriptions.
        /// </summary>
        public const string JPEG_LS_COMPRESSION_LOSSLESS_TRANSFER_SYNTAX = "1.2.840.10008.1.2.4.80";
        public const string JPEG_LS_COMPRESSION_NEARLOSSLESS_TRANSFER_SYNTAX = "1.2.840.10008.1.2.4.81";
        /// <summary>
        /// The JPEG 2000 entries follow a pattern. An even last arc (.90, .92) is the lossless-only
        /// syntax and an odd one (.91, .93) allows lossless or lossy; .90/.91 are Part 1 and
        /// .92/.93 are Part 2, as the table descriptions also state.
        /// </summary>
        public const string JPEG_2000_PART1_COMPRESSION_LOSSLESS_TRANSFER_SYNTAX = "1.2.840.10008.1.2.4.90";
        public const string JPEG_2000_PART1_COMPRESSION_LOSSLESS_OR_LOSSY_TRANSFER_SYNTAX = "1.2.840.10008.1.2.4.91";
        public const string JPEG_2000_PART2_COMPRESSION_LOSSLESS_TRANSFER_SYNTAX = "1.2.840.10008.1.2.4.92";
        public const string JPEG_2000_PART2_COMPRESSION_LOSSLESS_OR_LOSSY_TRANSFER_SYNTAX = "1.2.840.10008.1.2.4.93";
        /// <summary>
        /// Video transfer syntaxes: MPEG2 at .100 and .101, then the AVC/H.264 family from .102 to
        /// .106. The TransferSyntaxes descriptions spell out each one's profile and level.
        /// </summary>
        public const string MPEG2_COMPRESSION_MP_ML_TRANSFER_SYNTAX = "1.2.840.10008.1.2.4.100";
        public const string MPEG2_COMPRESSION_MP_HL_TRANSFER_SYNTAX = "1.2.840.10008.1.2.4.101";
        public const string MPEG4_COMPRESSION_AVC_H264_HP_L41_TRANSFER_SYNTAX = "1.2.840.10008.1.2.4.102";
        public const string MPEG4_COMPRESSION_AVC_H264_BD_HP_L41_TRANSFER_SYNTAX = "1.2.840.10008.1.2.4.103";
        public const string MPEG4_COMPRESSION_AVC_H264_HP_L42_TRANSFER_SYNTAX = "1.2.840.10008.1.2.4.104";
        public const string MPEG4_COMPRESSION_AVC_H264_HP_L42_3D_TRANSFER_SYNTAX = "1.2.840.10008.1.2.4.105";
        public const string MPEG4_COMPRESSION_AVC_H264_STEREO_HP_L42_TRANSFER_SYNTAX = "1.2.840.10008.1.2.4.106";
        //   These Service-Object Class UIDs are used as Abstract Syntax UIDs.
        public const string VERIFICATION_SOP_CLASS = "1.2.840.10008.1.1";
        /// <summary>
        /// A meta SOP class groups several print SOP classes under one UID.
        /// MetaSOPClassContainsSOPClass uses these two meta classes as its only switch cases, so a
        /// peer that lists just a meta class can still be matched against the film session, film
        /// box, printer and image box classes.
        /// </summary>
        public const string BASIC_GRAYSCALE_PRINT_MANAGEMENT_META_SOP_CLASS = "1.2.840.10008.5.1.1.9";
        public const string BASIC_COLOR_PRINT_MANAGEMENT_META_SOP_CLASS = "1.2.840.10008.5.1.1.18";
        /// <summary>
        /// Film session and film box belong to both the grayscale and the color meta class in
        /// MetaSOPClassContainsSOPClass.
        /// </summary>
        public const string BASIC_FILM_SESSION_SOP_CLASS = "1.2.840.10008.5.1.1.1";
        public const string BASIC_FILM_BOX_SOP_CLASS = "1.2.840.10008.5.1.1.2";
        /// <summary>
        /// The color image box UID is the grayscale one with ".1" appended. The string equality in
        /// MetaSOPClassContainsSOPClass compares whole values, so each image box class is accepted
        /// only by its own meta class.
        /// </summary>
        public const string BASIC_GRAYSCALE_IMAGE_BOX_SOP_CLASS = "1.2.840.10008.5.1.1.4";
        public const string BASIC_COLOR_IMAGE_BOX_SOP_CLASS = "1.2.840.10008.5.1.1.4.1";
        /// <summary>
        /// PRINTER_SOP_CLASS is a member of both meta classes in MetaSOPClassContainsSOPClass.
        /// PRINT_SOP_INSTANCE ends in .17 and is a member of neither.
        /// </summary>
        public const string PRINTER_SOP_CLASS = "1.2.840.10008.5.1.1.16";
        /// <summary>
        /// In the query/retrieve classes, the second-to-last arc picks the information model (1
        /// patient root, 2 study root) and the last arc picks the operation (1 FIND, 2 MOVE, 3
        /// GET); 5.1.4.1.2.2.3, for example, is study root GET. All six are registered in
        /// ServiceStorageSOPClasses.
        /// </summary>
        public const string PATIENT_ROOT_QUERYRETRIEVE_FIND_SOP_CLASS = "1.2.840.10008.5.1.4.1.2.1.1";
        public const string PATIENT_ROOT_QUERYRETRIEVE_MOVE_SOP_CLASS = "1.2.840.10008.5.1.4.1.2.1.2";
        public const string PATIENT_ROOT_QUERYRETRIEVE_GET_SOP_CLASS = "1.2.840.10008.5.1.4.1.2.1.3";
        public const string STUDY_ROOT_QUERYRETRIEVE_FIND_SOP_CLASS = "1.2.840.10008.5.1.4.1.2.2.1";
        public const string STUDY_ROOT_QUERYRETRIEVE_MOVE_SOP_CLASS = "1.2.840.10008.5.1.4.1.2.2.2";
        public const string STUDY_ROOT_QUERYRETRIEVE_GET_SOP_CLASS = "1.2.840.10008.5.1.4.1.2.2.3";
        public const string MODALITY_WORKLIST_FIND_SOP_CLASS = "1.2.840.10008.5.1.4.31";
        /// <summary>
        /// The Storage Commitment Push Model class is registered in ServiceStorageSOPClasses. Its
        /// well-known instance on the next line adds a final ".1" and is registered in no table, so
        /// GetUIDDescription returns an empty string for it. The integer action and event type ids
        /// at the end of the class go with this service.
        /// </summary>
        public const string STORAGE_COMMITMENT_PUSH_MODEL_SOP_CLASS = "1.2.840.10008.1.20.1";
        //   These wellknown Service-Object Class UIDs are used as Abstract Syntax UIDs.
        public const string STORAGE_COMMITMENT_PUSH_MODEL_SOP_INSTANCE = "1.2.840.10008.1.20.1.1";
        //   These SOP Class UIDs are used as Abstract Syntax UIDs.
        public const string COMPUTED_RADIOGRAPHY_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.1";
        /// <summary>
        /// The For Presentation and For Processing variants differ only by a trailing ".1"
        /// (5.1.4.1.1.1.1 against 5.1.4.1.1.1.1.1). Table lookups match whole keys, so each returns
        /// its own description and neither is mistaken for the other.
        /// </summary>
        public const string DIGITAL_XRAY_IMAGE_STORAGE_FOR_PRESENTATION_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.1.1";
        public const string DIGITAL_XRAY_IMAGE_STORAGE_FOR_PROCESSING_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.1.1.1";
        public const string DIGITAL_MAMMOGRAPHY_XRAY_IMAGE_STORAGE_FOR_PRESENTATION_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.1.2";
        public const string DIGITAL_MAMMOGRAPHY_XRAY_IMAGE_STORAGE_FOR_PROCESSING_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.1.2.1";
        public const string DIGITAL_INTRAORAL_XRAY_IMAGE_STORAGE_FOR_PRESENTATION_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.1.3";
        public const string DIGITAL_INTRAORAL_XRAY_IMAGE_STORAGE_FOR_PROCESSING_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.1.3.1";
        /// <summary>
        /// CT classes: .2 is the original CT image, .2.1 the enhanced form and .2.2 the legacy
        /// converted enhanced form. MR (.4, .4.1, .4.4) follows the same split, and all of them are
        /// registered in MediaStorageSOPClasses.
        /// </summary>
        public const string CT_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.2";
        public const string ENHANCED_CT_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.2.1";
        public const string LEGACY_CONVERTED_ENHANCED_CT_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.2.2";
        /// <summary>
        /// Ultrasound multi-frame is 5.1.4.1.1.3.1, while single-frame ultrasound is 5.1.4.1.1.6.1.
        /// Despite the similar names, neither UID is a prefix of the other.
        /// </summary>
        public const string ULTRASOUND_MULTIFRAME_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.3.1";
        public const string MR_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.4";
        public const string ENHANCED_MR_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.4.1";
        public const string MR_SPECTROSCOPY_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.4.2";
        public const string ENHANCED_MR_COLOR_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.4.3";
        public const string LEGACY_CONVERTED_ENHANCED_MR_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.4.4";
        public const string ULTRASOUND_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.6.1";
        public const string ENHANCED_US_VOLUME_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.6.2";
        public const string PHOTOACOUSTIC_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.6.3";
        public const string SECONDARY_CAPTURE_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.7";
        public const string MULTIFRAME_SINGLE_BIT_SECONDARY_CAPTURE_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.7.1";
        public const string MULTIFRAME_GRAYSCALE_BYTE_SECONDARY_CAPTURE_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.7.2";
        public const string MULTIFRAME_GRAYSCALE_WORD_SECONDARY_CAPTURE_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.7.3";
        public const string MULTIFRAME_TRUE_COLOR_SECONDARY_CAPTURE_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.7.4";
        /// <summary>
        /// Waveform classes sit under 5.1.4.1.1.9, and the second-to-last arc groups them: 1 ECG, 2
        /// hemodynamic, 3 cardiac electrophysiology, 4 audio, 5 arterial pulse, 6 respiratory, 7
        /// electroencephalogram, electromyogram and electrooculogram, 8 body position.
        /// </summary>
        public const string LEAD12_ECG_WAVEFORM_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.9.1.1";
        public const string GENERAL_ECG_WAVEFORM_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.9.1.2";
        public const string AMBULATORY_ECG_WAVEFORM_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.9.1.3";
        public const string GENERAL_32BIT_ECG_WAVEFORM_STORAGE = "1.2.840.10008.5.1.4.1.1.9.1.4";
        public const string BASIC_VOICE_AUDIO_WAVEFORM_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.9.4.1";
        public const string HEMODYNAMIC_WAVEFORM_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.9.2.1";
        public const string CARDIAC_ELECTROPHYSIOLOGY_WAVEFORM_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.9.3.1";
        public const string GENERAL_AUDIO_WAVEFORM_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.9.4.2";
        public const string ARTERIAL_PULSE_WAVEFORM_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.9.5.1";
        public const string RESPIRATORY_WAVEFORM_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.9.6.1";
        public const string MULTICHANNEL_RESPIRATORY_WAVEFORM_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.9.6.2";
        public const string ROUTINE_SCALP_ELECTROENCEPHALOGRAM_WAVEFORM_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.9.7.1";
        public const string ELECTROMYOGRAM_WAVEFORM_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.9.7.2";
        public const string ELECTROOCULOGRAM_WAVEFORM_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.9.7.3";
        public const string SLEEP_ELECTROENCEPHALOGRAM_WAVEFORM_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.9.7.4";
        public const string BODY_POSITION_WAVEFORM_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.9.8.1";
        /// <summary>
        /// Presentation state classes run from .11.1 to .11.12. SortedList orders string keys as
        /// text, so enumerating the table puts .11.10, .11.11 and .11.12 before .11.2. This matters
        /// only to code that walks the keys in order, not to lookups.
        /// </summary>
        public const string GRAYSCALE_SOFTCOPY_PRESENTATION_STATE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.11.1";
        public const string COLOR_SOFTCOPY_PRESENTATION_STATE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.11.2";
        public const string PSEUDOCOLOR_SOFTCOPY_PRESENTATION_STATE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.11.3";
        public const string BLENDING_SOFTCOPY_PRESENTATION_STATE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.11.4";
        public const string XA_XRF_GRAYSCALE_SOFTCOPY_PRESENTATION_STATE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.11.5";
        public const string GRAYSCALE_PLANAR_MPR_VOLUMETRIC_PRESENTATION_STATE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.11.6";
        public const string COMPOSITING_PLANAR_MPR_VOLUMETRIC_PRESENTATION_STATE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.11.7";
        public const string ADVANCED_BLENDING_PRESENTATION_STATE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.11.8";
        public const string VOLUME_RENDERING_VOLUMETRIC_PRESENTATION_STATE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.11.9";
        public const string SEGMENTED_VOLUME_RENDERING_VOLUMETRIC_PRESENTATION_STATE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.11.10";
        public const string MULTIPLE_VOLUME_RENDERING_VOLUMETRIC_PRESENTATION_STATE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.11.11";
        public const string VARIABLE_MODALITY_LUT_SOFTCOPY_PRESENTATION_STATE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.11.12";
        /// <summary>
        /// X-ray angiographic (.12.1) and radiofluoroscopic (.12.2) images each have an enhanced
        /// form one arc deeper (.12.1.1 and .12.2.1).
        /// </summary>
        public const string XRAY_ANGIOGRAPHIC_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.12.1";
        public const string ENHANCED_XA_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.12.1.1";
        public const string XRAY_RADIOFLUOROSCOPIC_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.12.2";
        public const string ENHANCED_XRF_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.12.2.1";
        /// <summary>
        /// The 5.1.4.1.1.13.1 group covers 3D X-ray and breast images. Its breast projection pair
        /// differs only in the final digit (4 for presentation, 5 for processing), not by an extra
        /// ".1" like the digital X-ray pairs above.
        /// </summary>
        public const string XRAY_3D_ANGIOGRAPHIC_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.13.1.1";
        public const string XRAY_3D_CRANIOFACIAL_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.13.1.2";
        public const string BREAST_TOMOSYNTHESIS_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.13.1.3";
        public const string BREAST_PROJECTION_XRAY_IMAGE_STORAGE_FOR_PRESENTATION_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.13.1.4";
        public const string BREAST_PROJECTION_XRAY_IMAGE_STORAGE_FOR_PROCESSING_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.13.1.5";
        public const string INTRAVASCULAR_OPTICAL_COHERENCE_TOMOGRAPHY_IMAGE_STORAGE_FOR_PRESENTATION_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.14.1";
        public const string INTRAVASCULAR_OPTICAL_COHERENCE_TOMOGRAPHY_IMAGE_STORAGE_FOR_PROCESSING_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.14.2";
        public const string NUCLEAR_MEDICINE_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.20";
        public const string PARAMETRIC_MAP_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.30";
        /// <summary>
        /// Raw data (.66) heads the .66.x group of registration, fiducials, segmentation and
        /// tractography classes. Every .66.x key begins with the .66 string, and whole-key lookups
        /// keep them distinct.
        /// </summary>
        public const string RAW_DATA_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.66";
        public const string SPATIAL_REGISTRATION_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.66.1";
        public const string SPATIAL_FIDUCIALS_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.66.2";
        public const string DEFORMABLE_SPATIAL_REGISTRATION_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.66.3";
        public const string SEGMENTATION_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.66.4";
        public const string SURFACE_SEGMENTATION_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.66.5";
        public const string TRACTOGRAPHY_RESULTS_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.66.6";
        public const string REAL_WORLD_VALUE_MAPPING_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.67";
        public const string SURFACE_SCAN_MESH_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.68.1";
        public const string SURFACE_SCAN_POINT_CLOUD_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.68.2";
        public const string VL_ENDOSCOPIC_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.77.1.1";
        /// <summary>
        /// Each video endoscopic, microscopic and photographic class is its VL counterpart's UID
        /// with ".1" appended.
        /// </summary>
        public const string VIDEO_ENDOSCOPIC_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.77.1.1.1";
        public const string VL_MICROSCOPIC_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.77.1.2";
        public const string VIDEO_MICROSCOPIC_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.77.1.2.1";
        public const string VL_SLIDECOORDINATES_MICROSCOPIC_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.77.1.3";
        public const string VL_PHOTOGRAPHIC_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.77.1.4";
        public const string VIDEO_PHOTOGRAPHIC_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.77.1.4.1";
        /// <summary>
        /// Ophthalmic photography at 8 and 16 bits is .77.1.5.1 and .77.1.5.2. The 77.1.5 group
        /// continues through .5.8 with stereometric, tomography, wide field and OCT classes.
        /// </summary>
        public const string OPHTHALMIC_PHOTOGRAPHY_8_BIT_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.77.1.5.1";
        public const string OPHTHALMIC_PHOTOGRAPHY_16_BIT_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.77.1.5.2";
        public const string STEREOMETRIC_RELATIONSHIP_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.77.1.5.3";
        public const string OPHTHALMIC_TOMOGRAPHY_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.77.1.5.4";
        public const string WIDE_FIELD_OPHTHALMIC_PHOTOGRAPHY_STEREOGRAPHIC_PROJECTION_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.77.1.5.5";
        public const string WIDE_FIELD_OPHTHALMIC_PHOTOGRAPHY_3D_COORDINATES_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.77.1.5.6";
        public const string OPHTHALMIC_OPTICAL_COHERENCE_TOMOGRAPHY_EN_FACE_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.77.1.5.7";
        public const string OPHTHALMIC_OPTICAL_COHERENCE_TOMOGRAPHY_BSCAN_VOLUME_ANALYSIS_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.77.1.5.8";
        public const string VL_WHOLE_SLIDE_MICROSCOPY_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.77.1.6";
        public const string DERMOSCOPIC_PHOTOGRAPHY_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.77.1.7";
        public const string CONFOCAL_MICROSCOPY_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.77.1.8";
        public const string CONFOCAL_MICROSCOPY_TILED_PYRAMIDAL_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.77.1.9";
        /// <summary>
        /// Ophthalmic measurement and report classes take the .78 to .82 branches. Several
        /// constants from here on omit the _SOP_CLASS suffix, such as
        /// OPHTHALMIC_THICKNESS_MAP_STORAGE; the suffix has no effect in code, and all of these are
        /// still registered in MediaStorageSOPClasses.
        /// </summary>
        public const string LENSOMETRY_MEASUREMENTS_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.78.1";
        public const string AUTOREFRACTION_MEASUREMENTS_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.78.2";
        public const string KERATOMETRY_MEASUREMENTS_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.78.3";
        public const string SUBJECTIVE_REFRACTION_MEASUREMENTS_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.78.4";
        public const string VISUAL_ACUITY_MEASUREMENTS_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.78.5";
        public const string SPECTACLE_PRESCRIPTION_REPORT_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.78.6";
        public const string OPHTHALMIC_AXIAL_MEASUREMENTS_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.78.7";
        public const string INTRAOCULAR_LENS_CALCULATIONS_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.78.8";
        public const string MACULAR_GRID_THICKNESS_AND_VOLUME_REPORT_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.79.1";
        public const string OPHTHALMIC_VISUAL_FIELD_STATIC_PERIMETRY_MEASUREMENTS_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.80.1";
        public const string OPHTHALMIC_THICKNESS_MAP_STORAGE = "1.2.840.10008.5.1.4.1.1.81.1";
        public const string CORNEAL_TOPOGRAPHY_MAP_STORAGE = "1.2.840.10008.5.1.4.1.1.82.1";
        /// <summary>
        /// Structured report classes share the 5.1.4.1.1.88 branch and are told apart by the last
        /// arc, from .11 for basic text through .76 for enhanced X-ray radiation dose.
        /// </summary>
        public const string BASIC_TEXT_SR_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.88.11";
        public const string ENHANCED_SR_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.88.22";
        public const string COMPREHENSIVE_SR_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.88.33";
        public const string COMPREHENSIVE_3D_SR_STORAGE = "1.2.840.10008.5.1.4.1.1.88.34";
        public const string EXTENSIBLE_SR_STORAGE = "1.2.840.10008.5.1.4.1.1.88.35";
        public const string PROCEDURE_LOG_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.88.40";
        public const string MAMMOGRAPHY_CAD_SR_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.88.50";
        /// <summary>
        /// Same string as KEY_OBJECT_SELECTION_SOP_CLASS below. Only that other name is added to
        /// MediaStorageSOPClasses, since adding both would make SortedList.Add throw
        /// ArgumentException for a duplicate key. GetUIDDescription still answers for either name,
        /// returning "Key Object Selection SOP Class".
        /// </summary>
        public const string SR_IOD_KEY_OBJECT_SELECTION_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.88.59";
        /// <summary>
        /// same as the above and present for backward compatibility only
        /// </summary>
        public const string KEY_OBJECT_SELECTION_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.88.59";
        /// <summary>
        /// CAD, dose, plan, echo and imaging agent SR classes continue the .88 branch from .65 to
        /// .76.
        /// </summary>
        public const string CHEST_CAD_SR_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.88.65";
        public const string XRAY_RADIATION_DOSE_SR_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.88.67";
        public const string RADIOPHARMACEUTICAL_RADIATION_DOSE_SR_STORAGE = "1.2.840.10008.5.1.4.1.1.88.68";
        public const string COLON_CAD_SR_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.88.69";
        public const string IMPLANTATION_PLAN_SR_DOCUMENT_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.88.70";
        public const string ACQUISITION_CONTEXT_SR_STORAGE = "1.2.840.10008.5.1.4.1.1.88.71";
        public const string SIMPLIFIED_ADULT_ECHO_SR_STORAGE = "1.2.840.10008.5.1.4.1.1.88.72";
        public const string PATIENT_RADIATION_DOSE_SR_STORAGE = "1.2.840.10008.5.1.4.1.1.88.73";
        public const string PLANNED_IMAGING_AGENT_ADMINISTRATION_SR_STORAGE = "1.2.840.10008.5.1.4.1.1.88.74";
        public const string PERFORMED_IMAGING_AGENT_ADMINISTRATION_SR_STORAGE = "1.2.840.10008.5.1.4.1.1.88.75";
        public const string ENHANCED_XRAY_RADIATION_DOSE_SR_STORAGE = "1.2.840.10008.5.1.4.1.1.88.76";
        public const string CONTENT_ASSESSMENT_RESULTS_STORAGE = "1.2.840.10008.5.1.4.1.1.90.1";
        public const string MICROSCOPY_BULK_SIMPLE_ANNOTATIONS_STORAGE = "1.2.840.10008.5.1.4.1.1.91.1";
        /// <summary>
        /// Encapsulated document classes, .104.1 to .104.5, carry PDF, CDA, STL, OBJ and MTL
        /// content respectively.
        /// </summary>
        public const string ENCAPSULATED_PDF_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.104.1";
        public const string ENCAPSULATED_CDA_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.104.2";
        public const string ENCAPSULATED_STL_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.104.3";
        public const string ENCAPSULATED_OBJ_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.104.4";
        public const string ENCAPSULATED_MTL_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.104.5";
        /// <summary>
        /// PET: .128 is the original image, .130 the enhanced form and .128.1 the legacy converted
        /// enhanced form. The legacy converted class therefore extends the original's UID, while
        /// the enhanced one does not.
        /// </summary>
        public const string POSITRON_EMISSION_TOMOGRAPHY_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.128";
        public const string ENHANCED_PET_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.130";
        public const string LEGACY_CONVERTED_ENHANCED_PET_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.128.1";
        public const string BASIC_STRUCTURED_DISPLAY_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.131";
        public const string CT_PERFORMED_PROCEDURE_PROTOCOL_STORAGE = "1.2.840.10008.5.1.4.1.1.200.2";
        public const string XA_PERFORMED_PROCEDURE_PROTOCOL_STORAGE = "1.2.840.10008.5.1.4.1.1.200.8";
        /// <summary>
        /// Radiotherapy classes share 5.1.4.1.1.481, with last arcs .1 to .25. Textual key order
        /// places .481.10 to .481.19 between .481.1 and .481.2 when the table is enumerated.
        /// </summary>
        public const string RT_IMAGE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.481.1";
        public const string RT_DOSE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.481.2";
        public const string RT_STRUCTURE_SET_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.481.3";
        public const string RT_BEAMS_TREATMENT_RECORD_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.481.4";
        public const string RT_PLAN_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.481.5";
        public const string RT_BRACHY_TREATMENT_RECORD_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.481.6";
        public const string RT_TREATMENT_SUMMARY_RECORD_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.481.7";
        public const string RT_ION_PLAN_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.481.8";
        public const string RT_ION_BEAMS_TREATMENT_RECORD_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.1.1.481.9";
        public const string RT_PHYSICIAN_INTENT_STORAGE = "1.2.840.10008.5.1.4.1.1.481.10";
        public const string RT_SEGMENT_ANNOTATION_STORAGE = "1.2.840.10008.5.1.4.1.1.481.11";
        public const string RT_RADIATION_SET_STORAGE = "1.2.840.10008.5.1.4.1.1.481.12";
        public const string CARM_PHOTONELECTRON_RADIATION_STORAGE = "1.2.840.10008.5.1.4.1.1.481.13";
        public const string TOMOTHERAPEUTIC_RADIATION_STORAGE = "1.2.840.10008.5.1.4.1.1.481.14";
        public const string ROBOTICARM_RADIATION_STORAGE = "1.2.840.10008.5.1.4.1.1.481.15";
        public const string RT_RADIATION_RECORD_SET_STORAGE = "1.2.840.10008.5.1.4.1.1.481.16";
        public const string RT_RADIATION_SALVAGE_RECORD_STORAGE = "1.2.840.10008.5.1.4.1.1.481.17";
        public const string TOMOTHERAPEUTIC_RADIATION_RECORD_STORAGE = "1.2.840.10008.5.1.4.1.1.481.18";
        public const string CARM_PHOTONELECTRON_RADIATION_RECORD_STORAGE = "1.2.840.10008.5.1.4.1.1.481.19";
        public const string ROBOTIC_RADIATION_RECORD_STORAGE = "1.2.840.10008.5.1.4.1.1.481.20";
        public const string RT_RADIATION_SET_DELIVERY_INSTRUCTION_STORAGE = "1.2.840.10008.5.1.4.1.1.481.21";
        public const string RT_TREATMENT_PREPARATION_STORAGE = "1.2.840.10008.5.1.4.1.1.481.22";
        public const string ENHANCED_RT_IMAGE_STORAGE = "1.2.840.10008.5.1.4.1.1.481.23";
        public const string ENHANCED_CONTINUOUS_RT_IMAGE_STORAGE = "1.2.840.10008.5.1.4.1.1.481.24";
        public const string RT_PATIENT_POSITION_ACQUISITION_INSTRUCTION_STORAGE = "1.2.840.10008.5.1.4.1.1.481.25";
        public const string RT_BEAMS_DELIVERY_INSTRUCTION_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.34.7";
        public const string RT_BRACHY_APPLICATION_SETUP_DELIVERY_INSTRUCTION_STORAGE = "1.2.840.10008.5.1.4.34.10";
        /// <summary>
        /// Implant template classes use three sibling branches, 5.1.4.43.1, 44.1 and 45.1, one
        /// class each.
        /// </summary>
        public const string GENERIC_IMPLANT_TEMPLATE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.43.1";
        public const string IMPLANT_ASSEMBLY_TEMPLATE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.44.1";
        public const string IMPLANT_TEMPLATE_GROUP_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.45.1";
        /// <summary>
        /// Media Storage Directory, the DICOMDIR class, is 1.2.840.10008.1.3.10. It is registered
        /// in the media table even though it shares no branch with the image storage classes.
        /// </summary>
        public const string MEDIA_STORAGE_DIRECTORY_STORAGE_SOP_CLASS = "1.2.840.10008.1.3.10";
        public const string HANGING_PROTOCOL_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.38.1";
        public const string COLOR_PALETTE_STORAGE_SOP_CLASS = "1.2.840.10008.5.1.4.39.1";
        public const string CT_DEFINED_PROCEDURE_PROTOCOL_STORAGE = "1.2.840.10008.5.1.4.1.1.200.1";
        public const string PROTOCOL_APPROVAL_STORAGE = "1.2.840.10008.5.1.4.1.1.200.3";
        public const string XA_DEFINED_PROCEDURE_PROTOCOL_STORAGE = "1.2.840.10008.5.1.4.1.1.200.7";
        /// <summary>
        /// Declaring a UID constant does not make it describable. GetUIDDescription knows only what
        /// the four table getters add, so a new constant also needs an Add call in the matching
        /// table, with a value not already used as a key there.
        /// </summary>
        public const string INVENTORY_STORAGE = "1.2.840.10008.5.1.4.1.1.201.1";
        #endregion

        #region Constants
        /// <summary>
        /// Maps the two well-known constants at the top of the class to descriptions. Like the
        /// other three tables, it is built on first read and cached in a static field, so every
        /// later read returns the same SortedList object. Anything an internal caller adds or
        /// removes through it is seen by all later lookups.
        /// </summary>
        internal static System.Collections.SortedList Constants
        {
            get
            {
                // The null test makes the build happen once; nothing in this class sets the field
                // back to null.
                if (_Constants == null)
                {
                    // The non-generic SortedList keeps its keys sorted with the default comparer
                    // and finds them by binary search, so the order of the Add calls below does
                    // not affect lookups.
                    _Constants = new SortedList();
                    // Keys are the constants' values. Adding a value equal to a key already
                    // present would throw ArgumentException here.
                    _Constants.Add(APPLICATION_CONTEXT_NAME, "DICOM Standard Application Context Name");
                    _Constants.Add(PRINT_SOP_INSTANCE, "Well-known UID of the Printer SOP Instance");
                }

                // Returns the cached list itself rather than a copy, which is why changes made
                // through it persist.
                return _Constants;
            }
        }
        /// <summary>
        /// Transfer syntax table, keyed by the transfer syntax constants. The field is assigned
        /// before the Add calls run, so if an Add threw, the exception would surface from this
        /// getter. The next read would then find the field non-null and return the partly filled
        /// list without building it again.
        /// </summary>
        internal static System.Collections.SortedList TransferSyntaxes
        {
            get
            {
                if (_TransferSyntaxes == null)
                {
                    _TransferSyntaxes = new System.Collections.SortedList();
                    // Because the keys are the constants themselves, correcting a UID value above
                    // changes the key here too. The description strings are independent text and
                    // have to be edited on their own.
                    _TransferSyntaxes.Add(EXPLICIT_BIG_ENDIAN_TRANSFER_SYNTAX, "Explicit VR Big Endian Transfer Syntax");
                    _TransferSyntaxes.Add(EXPLICIT_LITTLE_ENDIAN_TRANSFER_SYNTAX, "Explicit VR Little Endian Transfer Syntax");
                    _TransferSyntaxes.Add(IMPLICIT_LITTLE_ENDIAN_TRANSFER_SYNTAX, "Implicit VR Little Endian Transfer Syntax");
                    _TransferSyntaxes.Add(JPEG_COMPRESSION_BASELINE_TRANSFER_SYNTAX, "Baseline JPEG Image Compression Transfer Syntax");
                    _TransferSyntaxes.Add(JPEG_COMPRESSION_EXTENDED_TRANSFER_SYNTAX, "Extended JPEG Image Compression Transfer Syntax");
                    _TransferSyntaxes.Add(JPEG_COMPRESSION_LOSSLESS_NONHIERARCHICAL_TRANSFER_SYNTAX, "Lossless, Non-Hierarchical JPEG Image Compression Transfer Syntax");
                    // This key is also the value of LOSSLESS_JPEG_COMPRESSION_TRANSFER_SYNTAX, so
                    // that name is already covered and cannot be added as a second entry.
                    _TransferSyntaxes.Add(JPEG_COMPRESSION_LOSSLESS_NONHIERARCHICAL_FIRSTORDER_PREDICTION_TRANSFER_SYNTAX, "Lossless, Non-Hierarchical, First-Order Prediction JPEG Image Compression Transfer Syntax");
                    _TransferSyntaxes.Add(JPEG_LS_COMPRESSION_LOSSLESS_TRANSFER_SYNTAX, "Lossless JPEG-LS Image Compression Transfer Syntax");
                    _TransferSyntaxes.Add(JPEG_LS_COMPRESSION_NEARLOSSLESS_TRANSFER_SYNTAX, "Near Lossless JPEG-LS Image Compression Transfer Syntax");
                    _TransferSyntaxes.Add(JPEG_2000_PART1_COMPRESSION_LOSSLESS_TRANSFER_SYNTAX, "Lossless JPEG 2000 Part 1 Image Compression Transfer Syntax");
                    _TransferSyntaxes.Add(JPEG_2000_PART1_COMPRESSION_LOSSLESS_OR_LOSSY_TRANSFER_SYNTAX, "Lossless Or Lossy JPEG 2000 Part 1 Image Compression Transfer Syntax");
                    _TransferSyntaxes.Add(JPEG_2000_PART2_COMPRESSION_LOSSLESS_TRANSFER_SYNTAX, "Lossless JPEG 2000 Part 2 Image Compression Transfer Syntax");
                    _TransferSyntaxes.Add(JPEG_2000_PART2_COMPRESSION_LOSSLESS_OR_LOSSY_TRANSFER_SYNTAX, "Lossless Or Lossy JPEG 2000 Part 2 Image Compression Transfer Syntax");
                    _TransferSyntaxes.Add(MPEG2_COMPRESSION_MP_ML_TRANSFER_SYNTAX, "MP@ML Option MPEG2 Image Compression Transfer Syntax");
                    _TransferSyntaxes.Add(MPEG2_COMPRESSION_MP_HL_TRANSFER_SYNTAX, "MP@HL Option MPEG2 Image Compression Transfer Syntax");
                    _TransferSyntaxes.Add(MPEG4_COMPRESSION_AVC_H264_HP_L41_TRANSFER_SYNTAX, "AVC/H.264 High Profile / Level 4.1 MPEG4 Video Compression Transfer Syntax");
                    _TransferSyntaxes.Add(MPEG4_COMPRESSION_AVC_H264_BD_HP_L41_TRANSFER_SYNTAX, "AVC/H.264 BD-compatible High Profile / Level 4.1 MPEG4 Video Compression Transfer Syntax");
                    _TransferSyntaxes.Add(MPEG4_COMPRESSION_AVC_H264_HP_L42_TRANSFER_SYNTAX, "AVC/H.264 High Profile / Level 4.2 MPEG4 Video Compression Transfer Syntax");
                    _TransferSyntaxes.Add(MPEG4_COMPRESSION_AVC_H264_HP_L42_3D_TRANSFER_SYNTAX, "AVC/H.264 High Profile / Level 4.2 For 3D MPEG4 Video Compression Transfer Syntax");
                    _TransferSyntaxes.Add(MPEG4_COMPRESSION_AVC_H264_STEREO_HP_L42_TRANSFER_SYNTAX, "AVC/H.264 Stereo High Profile / Level 4.2 MPEG4 Video Compression Transfer Syntax");
                }

                // Hands back the shared table. GetUIDDescription consults it last, so it is built
                // only when a lookup misses the three other tables.
                return _TransferSyntaxes;
            }
        }
        /// <summary>
        /// Holds the verification, print management, query/retrieve, worklist and storage
        /// commitment push model classes, keyed by UID. It is built the same way as the other
        /// tables.
        /// </summary>
        internal static System.Collections.SortedList ServiceStorageSOPClasses
        {
            get
            {
                if (_ServiceStorageSOPClasses == null)
                {
                    _ServiceStorageSOPClasses = new SortedList();
                    // Verification (1.1) is the shortest UID in this table. No other key here
                    // starts with "1.2.840.10008.1.1" followed by more arcs, so no nearby key can
                    // be confused with it.
                    _ServiceStorageSOPClasses.Add(VERIFICATION_SOP_CLASS, "Verification SOP Class");
                    _ServiceStorageSOPClasses.Add(BASIC_GRAYSCALE_PRINT_MANAGEMENT_META_SOP_CLASS, "Basic Grayscale Print Management Meta SOP Class");
                    _ServiceStorageSOPClasses.Add(BASIC_COLOR_PRINT_MANAGEMENT_META_SOP_CLASS, "Basic Color Print Management Meta SOP Class");
                    _ServiceStorageSOPClasses.Add(BASIC_FILM_SESSION_SOP_CLASS, "Basic Film Session SOP Class");
                    _ServiceStorageSOPClasses.Add(BASIC_FILM_BOX_SOP_CLASS, "Basic Film Box SOP Class");
                    _ServiceStorageSOPClasses.Add(BASIC_GRAYSCALE_IMAGE_BOX_SOP_CLASS, "Basic Grayscale Image Box SOP Class");
                    _ServiceStorageSOPClasses.Add(BASIC_COLOR_IMAGE_BOX_SOP_CLASS, "Basic Color Image Box SOP Class");
                    _ServiceStorageSOPClasses.Add(PRINTER_SOP_CLASS, "Printer SOP Class");
                    // Several descriptions in this table contain an en dash (U+2013) rather than a
                    // hyphen, and GetUIDDescription returns the text exactly as stored.
                    _ServiceStorageSOPClasses.Add(PATIENT_ROOT_QUERYRETRIEVE_FIND_SOP_CLASS, "Patient Root Query/Retrieve Information Model – FIND SOP Class");
                    _ServiceStorageSOPClasses.Add(PATIENT_ROOT_QUERYRETRIEVE_MOVE_SOP_CLASS, "Patient Root Query/Retrieve Information Model – MOVE SOP Class");
                    _ServiceStorageSOPClasses.Add(PATIENT_ROOT_QUERYRETRIEVE_GET_SOP_CLASS, "Patient Root Query/Retrieve Information Model – GET SOP Class");
                    _ServiceStorageSOPClasses.Add(STUDY_ROOT_QUERYRETRIEVE_FIND_SOP_CLASS, "Study Root Query/Retrieve Information Model – FIND SOP Class");
                    _ServiceStorageSOPClasses.Add(STUDY_ROOT_QUERYRETRIEVE_MOVE_SOP_CLASS, "Study Root Query/Retrieve Information Model – MOVE SOP Class");
                    _ServiceStorageSOPClasses.Add(STUDY_ROOT_QUERYRETRIEVE_GET_SOP_CLASS, "Study Root Query/Retrieve Information Model – GET SOP Class");
                    _ServiceStorageSOPClasses.Add(MODALITY_WORKLIST_FIND_SOP_CLASS, "Modality Worklist Information Model – FIND SOP Class");
                    _ServiceStorageSOPClasses.Add(STORAGE_COMMITMENT_PUSH_MODEL_SOP_CLASS, "Storage Commitment Push Model SOP Class");
                }

                // Returns the same instance on every call once built; GetUIDDescription reaches it
                // only after both Constants and MediaStorageSOPClasses miss.
                return _ServiceStorageSOPClasses;
            }
        }
        /// <summary>
        /// The largest table, holding the storage SOP class constants declared above, keyed by UID.
        /// GetUIDDescription consults it second, so it is built on the first lookup that misses the
        /// Constants table, whatever kind of UID is being looked up.
        /// </summary>
        internal static System.Collections.SortedList MediaStorageSOPClasses
        {
            get
            {
                if (_MediaStorageSOPClasses == null)
                {
                    _MediaStorageSOPClasses = new SortedList();
                    _MediaStorageSOPClasses.Add(COMPUTED_RADIOGRAPHY_IMAGE_STORAGE_SOP_CLASS, "Computed Radiography Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(DIGITAL_XRAY_IMAGE_STORAGE_FOR_PRESENTATION_SOP_CLASS, "Digital X-Ray Image Storage - For Presentation SOP Class");
                    _MediaStorageSOPClasses.Add(DIGITAL_XRAY_IMAGE_STORAGE_FOR_PROCESSING_SOP_CLASS, "Digital X-Ray Image Storage - For Processing SOP Class");
                    _MediaStorageSOPClasses.Add(DIGITAL_MAMMOGRAPHY_XRAY_IMAGE_STORAGE_FOR_PRESENTATION_SOP_CLASS, "Digital Mammography Image SOP Class");
                    _MediaStorageSOPClasses.Add(DIGITAL_MAMMOGRAPHY_XRAY_IMAGE_STORAGE_FOR_PROCESSING_SOP_CLASS, "Digital Mammography Image Storage - For Processing SOP Class");
                    _MediaStorageSOPClasses.Add(DIGITAL_INTRAORAL_XRAY_IMAGE_STORAGE_FOR_PRESENTATION_SOP_CLASS, "Digital Intra-oral X-Ray Image Storage - For Presentation SOP Class");
                    _MediaStorageSOPClasses.Add(DIGITAL_INTRAORAL_XRAY_IMAGE_STORAGE_FOR_PROCESSING_SOP_CLASS, "Digital Intra-oral X-Ray Image Storage - For Processing SOP Class");
                    _MediaStorageSOPClasses.Add(CT_IMAGE_STORAGE_SOP_CLASS, "CT Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(ENHANCED_CT_IMAGE_STORAGE_SOP_CLASS, "Enhanced CT Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(LEGACY_CONVERTED_ENHANCED_CT_IMAGE_STORAGE_SOP_CLASS, "Legacy Converted Enhanced CT Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(ULTRASOUND_MULTIFRAME_IMAGE_STORAGE_SOP_CLASS, "Ultrasound Multi-frame Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(MR_IMAGE_STORAGE_SOP_CLASS, "MR Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(ENHANCED_MR_IMAGE_STORAGE_SOP_CLASS, "Enhanced MR Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(MR_SPECTROSCOPY_STORAGE_SOP_CLASS, "MR Spectroscopy Storage SOP Class");
                    _MediaStorageSOPClasses.Add(ENHANCED_MR_COLOR_IMAGE_STORAGE_SOP_CLASS, "Enhanced MR Color Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(LEGACY_CONVERTED_ENHANCED_MR_IMAGE_STORAGE_SOP_CLASS, "Legacy Converted Enhanced MR Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(ULTRASOUND_IMAGE_STORAGE_SOP_CLASS, "Ultrasound Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(ENHANCED_US_VOLUME_STORAGE_SOP_CLASS, "Enhanced US Volume Storage SOP Class");
                    _MediaStorageSOPClasses.Add(PHOTOACOUSTIC_IMAGE_STORAGE_SOP_CLASS, "Photoacoustic Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(SECONDARY_CAPTURE_IMAGE_STORAGE_SOP_CLASS, "Secondary Capture Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(MULTIFRAME_SINGLE_BIT_SECONDARY_CAPTURE_IMAGE_STORAGE_SOP_CLASS, "Multi-frame Single Bit Secondary Capture Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(MULTIFRAME_GRAYSCALE_BYTE_SECONDARY_CAPTURE_IMAGE_STORAGE_SOP_CLASS, "Multi-frame Grayscale Byte Secondary Capture Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(MULTIFRAME_GRAYSCALE_WORD_SECONDARY_CAPTURE_IMAGE_STORAGE_SOP_CLASS, "Multi-frame Grayscale Word Secondary Capture Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(MULTIFRAME_TRUE_COLOR_SECONDARY_CAPTURE_IMAGE_STORAGE_SOP_CLASS, "Multi-frame True Color Secondary Capture Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(LEAD12_ECG_WAVEFORM_STORAGE_SOP_CLASS, "12-lead ECG Waveform Storage SOP Class");
                    _MediaStorageSOPClasses.Add(GENERAL_ECG_WAVEFORM_STORAGE_SOP_CLASS, "General ECG Waveform Storage SOP Class");
                    _MediaStorageSOPClasses.Add(AMBULATORY_ECG_WAVEFORM_STORAGE_SOP_CLASS, "Ambulatory ECG Waveform Storage SOP Class");
                    _MediaStorageSOPClasses.Add(GENERAL_32BIT_ECG_WAVEFORM_STORAGE, "General 32-bit ECG Waveform Storage SOP Class");
                    _MediaStorageSOPClasses.Add(HEMODYNAMIC_WAVEFORM_STORAGE_SOP_CLASS, "Hemodynamic Waveform Storage SOP Class");
                    _MediaStorageSOPClasses.Add(CARDIAC_ELECTROPHYSIOLOGY_WAVEFORM_STORAGE_SOP_CLASS, "Cardiac Electrophysiology Waveform Storage SOP Class");
                    _MediaStorageSOPClasses.Add(BASIC_VOICE_AUDIO_WAVEFORM_STORAGE_SOP_CLASS, "Basic Voice Audio Waveform Storage SOP Class");
                    _MediaStorageSOPClasses.Add(GENERAL_AUDIO_WAVEFORM_STORAGE_SOP_CLASS, "General Audio Waveform Storage SOP Class");
                    _MediaStorageSOPClasses.Add(ARTERIAL_PULSE_WAVEFORM_STORAGE_SOP_CLASS, "Arterial Pulse Waveform Storage SOP Class");
                    _MediaStorageSOPClasses.Add(RESPIRATORY_WAVEFORM_STORAGE_SOP_CLASS, "Respiratory Waveform Storage SOP Class");
                    _MediaStorageSOPClasses.Add(MULTICHANNEL_RESPIRATORY_WAVEFORM_STORAGE_SOP_CLASS, "Multi-channel Respiratory Waveform Storage SOP Class");
                    _MediaStorageSOPClasses.Add(ROUTINE_SCALP_ELECTROENCEPHALOGRAM_WAVEFORM_STORAGE_SOP_CLASS, "Routine Scalp Electroencephalogram Waveform Storage SOP Class");
                    _MediaStorageSOPClasses.Add(ELECTROMYOGRAM_WAVEFORM_STORAGE_SOP_CLASS, "Electromyogram Waveform Storage SOP Class");
                    _MediaStorageSOPClasses.Add(ELECTROOCULOGRAM_WAVEFORM_STORAGE_SOP_CLASS, "Electrooculogram Waveform Storage SOP Class");
                    _MediaStorageSOPClasses.Add(SLEEP_ELECTROENCEPHALOGRAM_WAVEFORM_STORAGE_SOP_CLASS, "Sleep Electroencephalogram Waveform Storage SOP Class");
                    _MediaStorageSOPClasses.Add(BODY_POSITION_WAVEFORM_STORAGE_SOP_CLASS, "Body Position Waveform Storage SOP Class");
                    _MediaStorageSOPClasses.Add(GRAYSCALE_SOFTCOPY_PRESENTATION_STATE_STORAGE_SOP_CLASS, "Grayscale Softcopy Presentation State Storage SOP Class");
                    _MediaStorageSOPClasses.Add(COLOR_SOFTCOPY_PRESENTATION_STATE_STORAGE_SOP_CLASS, "Color Softcopy Presentation State Storage SOP Class");
                    _MediaStorageSOPClasses.Add(PSEUDOCOLOR_SOFTCOPY_PRESENTATION_STATE_STORAGE_SOP_CLASS, "Pseudo-Color Softcopy Presentation State Storage SOP Class");
                    _MediaStorageSOPClasses.Add(BLENDING_SOFTCOPY_PRESENTATION_STATE_STORAGE_SOP_CLASS, "Blending Softcopy Presentation State Storage SOP Class");
                    _MediaStorageSOPClasses.Add(XA_XRF_GRAYSCALE_SOFTCOPY_PRESENTATION_STATE_STORAGE_SOP_CLASS, "XA/XRF Grayscale Softcopy Presentation State Storage SOP Class");
                    _MediaStorageSOPClasses.Add(GRAYSCALE_PLANAR_MPR_VOLUMETRIC_PRESENTATION_STATE_STORAGE_SOP_CLASS, "Grayscale Planar MPR Volumetric Presentation State Storage SOP Class");
                    _MediaStorageSOPClasses.Add(COMPOSITING_PLANAR_MPR_VOLUMETRIC_PRESENTATION_STATE_STORAGE_SOP_CLASS, "Compositing Planar MPR Volumetric Presentation State Storage SOP Class");
                    _MediaStorageSOPClasses.Add(ADVANCED_BLENDING_PRESENTATION_STATE_STORAGE_SOP_CLASS, "Advanced Blending Presentation State Storage SOP Class");
                    _MediaStorageSOPClasses.Add(VOLUME_RENDERING_VOLUMETRIC_PRESENTATION_STATE_STORAGE_SOP_CLASS, "Volume Rendering Volumetric Presentation State Storage SOP Class");
                    _MediaStorageSOPClasses.Add(SEGMENTED_VOLUME_RENDERING_VOLUMETRIC_PRESENTATION_STATE_STORAGE_SOP_CLASS, "Segmented Volume Rendering Volumetric Presentation State Storage SOP Class");
                    _MediaStorageSOPClasses.Add(MULTIPLE_VOLUME_RENDERING_VOLUMETRIC_PRESENTATION_STATE_STORAGE_SOP_CLASS, "Multiple Volume Rendering Volumetric Presentation State Storage SOP Class");
                    _MediaStorageSOPClasses.Add(VARIABLE_MODALITY_LUT_SOFTCOPY_PRESENTATION_STATE_STORAGE_SOP_CLASS, "Variable Modality LUT Softcopy Presentation State Storage SOP Class ");
                    _MediaStorageSOPClasses.Add(XRAY_ANGIOGRAPHIC_IMAGE_STORAGE_SOP_CLASS, "X-Ray Angiographic Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(ENHANCED_XA_IMAGE_STORAGE_SOP_CLASS, "Enhanced XA Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(XRAY_RADIOFLUOROSCOPIC_IMAGE_STORAGE_SOP_CLASS, "X-Ray Radiofluoroscopic Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(ENHANCED_XRF_IMAGE_STORAGE_SOP_CLASS, "Enhanced XRF Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(XRAY_3D_ANGIOGRAPHIC_IMAGE_STORAGE_SOP_CLASS, "X-Ray 3D Angiographic Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(XRAY_3D_CRANIOFACIAL_IMAGE_STORAGE_SOP_CLASS, "X-Ray 3D Craniofacial Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(BREAST_TOMOSYNTHESIS_IMAGE_STORAGE_SOP_CLASS, "Breast Tomosynthesis Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(BREAST_PROJECTION_XRAY_IMAGE_STORAGE_FOR_PRESENTATION_SOP_CLASS, "Breast Projection X-Ray Image Storage - For Presentation SOP Class");
                    _MediaStorageSOPClasses.Add(BREAST_PROJECTION_XRAY_IMAGE_STORAGE_FOR_PROCESSING_SOP_CLASS, "Breast Projection X-Ray Image Storage - For Processing SOP Class");
                    _MediaStorageSOPClasses.Add(INTRAVASCULAR_OPTICAL_COHERENCE_TOMOGRAPHY_IMAGE_STORAGE_FOR_PRESENTATION_SOP_CLASS, "Intravascular Optical Coherence Tomography Image Storage – For Presentation SOP Class");
                    _MediaStorageSOPClasses.Add(INTRAVASCULAR_OPTICAL_COHERENCE_TOMOGRAPHY_IMAGE_STORAGE_FOR_PROCESSING_SOP_CLASS, "Intravascular Optical Coherence Tomography Image Storage – For Processing SOP Class");
                    _MediaStorageSOPClasses.Add(NUCLEAR_MEDICINE_IMAGE_STORAGE_SOP_CLASS, "Nuclear Medicine Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(PARAMETRIC_MAP_STORAGE_SOP_CLASS, "Parametric Map Storage SOP Class");
                    _MediaStorageSOPClasses.Add(RAW_DATA_STORAGE_SOP_CLASS, "Raw Data Storage SOP Class");
                    _MediaStorageSOPClasses.Add(SPATIAL_REGISTRATION_STORAGE_SOP_CLASS, "Spatial Registration Storage SOP Class");
                    _MediaStorageSOPClasses.Add(SPATIAL_FIDUCIALS_STORAGE_SOP_CLASS, "Spatial Fiducials Storage SOP Class");
                    _MediaStorageSOPClasses.Add(DEFORMABLE_SPATIAL_REGISTRATION_STORAGE_SOP_CLASS, "Deformable Spatial Registration Storage SOP Class");
                    _MediaStorageSOPClasses.Add(SEGMENTATION_STORAGE_SOP_CLASS, "Segmentation Storage SOP Class");
                    _MediaStorageSOPClasses.Add(SURFACE_SEGMENTATION_STORAGE_SOP_CLASS, "Surface Segmentation Storage SOP Class");
                    _MediaStorageSOPClasses.Add(TRACTOGRAPHY_RESULTS_STORAGE_SOP_CLASS, "Tractography Results Storage SOP Class");
                    _MediaStorageSOPClasses.Add(REAL_WORLD_VALUE_MAPPING_STORAGE_SOP_CLASS, "Real World Value Mapping Storage SOP Class");
                    _MediaStorageSOPClasses.Add(SURFACE_SCAN_MESH_STORAGE_SOP_CLASS, "Surface Scan Mesh Storage SOP Class");
                    _MediaStorageSOPClasses.Add(SURFACE_SCAN_POINT_CLOUD_STORAGE_SOP_CLASS, "Surface Scan Point Cloud Storage SOP Class");
                    _MediaStorageSOPClasses.Add(VL_ENDOSCOPIC_IMAGE_STORAGE_SOP_CLASS, "VL Endoscopic Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(VIDEO_ENDOSCOPIC_IMAGE_STORAGE_SOP_CLASS, "Video Endoscopic Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(VL_MICROSCOPIC_IMAGE_STORAGE_SOP_CLASS, "VL Microscopic Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(VIDEO_MICROSCOPIC_IMAGE_STORAGE_SOP_CLASS, "Video Microscopic Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(VL_SLIDECOORDINATES_MICROSCOPIC_IMAGE_STORAGE_SOP_CLASS, "VL Slide-Coordinates Microscopic Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(VL_PHOTOGRAPHIC_IMAGE_STORAGE_SOP_CLASS, "VL Photographic Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(VIDEO_PHOTOGRAPHIC_IMAGE_STORAGE_SOP_CLASS, "Video Photographic Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(OPHTHALMIC_PHOTOGRAPHY_8_BIT_IMAGE_STORAGE_SOP_CLASS, "Ophthalmic Photography 8 Bit Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(OPHTHALMIC_PHOTOGRAPHY_16_BIT_IMAGE_STORAGE_SOP_CLASS, "Ophthalmic Photography 16 Bit Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(STEREOMETRIC_RELATIONSHIP_STORAGE_SOP_CLASS, "Stereometric Relationship Storage SOP Class");
                    _MediaStorageSOPClasses.Add(OPHTHALMIC_TOMOGRAPHY_IMAGE_STORAGE_SOP_CLASS, "Ophthalmic Tomography Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(WIDE_FIELD_OPHTHALMIC_PHOTOGRAPHY_STEREOGRAPHIC_PROJECTION_IMAGE_STORAGE_SOP_CLASS, "Wide Field Ophthalmic Photography Stereographic Projection Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(WIDE_FIELD_OPHTHALMIC_PHOTOGRAPHY_3D_COORDINATES_IMAGE_STORAGE_SOP_CLASS, "Wide Field Ophthalmic Photography 3D Coordinates Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(OPHTHALMIC_OPTICAL_COHERENCE_TOMOGRAPHY_EN_FACE_IMAGE_STORAGE_SOP_CLASS, "Ophthalmic Optical Coherence Tomography En Face Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(OPHTHALMIC_OPTICAL_COHERENCE_TOMOGRAPHY_BSCAN_VOLUME_ANALYSIS_STORAGE_SOP_CLASS, "Ophthalmic Optical Coherence Tomography B-scan Volume Analysis Storage SOP Class");
                    _MediaStorageSOPClasses.Add(VL_WHOLE_SLIDE_MICROSCOPY_IMAGE_STORAGE_SOP_CLASS, "VL Whole Slide Microscopy Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(DERMOSCOPIC_PHOTOGRAPHY_IMAGE_STORAGE_SOP_CLASS, "Dermoscopic Photography Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(CONFOCAL_MICROSCOPY_IMAGE_STORAGE_SOP_CLASS, "Confocal Microscopy Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(CONFOCAL_MICROSCOPY_TILED_PYRAMIDAL_IMAGE_STORAGE_SOP_CLASS, "Confocal Microscopy Tiled Pyramidal Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(LENSOMETRY_MEASUREMENTS_STORAGE_SOP_CLASS, "Lensometry Measurements Storage SOP Class");
                    _MediaStorageSOPClasses.Add(AUTOREFRACTION_MEASUREMENTS_STORAGE_SOP_CLASS, "Autorefraction Measurements Storage SOP Class");
                    _MediaStorageSOPClasses.Add(KERATOMETRY_MEASUREMENTS_STORAGE_SOP_CLASS, "Keratometry Measurements Storage SOP Class");
                    _MediaStorageSOPClasses.Add(SUBJECTIVE_REFRACTION_MEASUREMENTS_STORAGE_SOP_CLASS, "Subjective Refraction Measurements Storage SOP Class");
                    _MediaStorageSOPClasses.Add(VISUAL_ACUITY_MEASUREMENTS_STORAGE_SOP_CLASS, "Visual Acuity Measurements Storage SOP Class");
                    _MediaStorageSOPClasses.Add(SPECTACLE_PRESCRIPTION_REPORT_STORAGE_SOP_CLASS, "Spectacle Prescription Report Storage SOP Class");
                    _MediaStorageSOPClasses.Add(OPHTHALMIC_AXIAL_MEASUREMENTS_STORAGE_SOP_CLASS, "Ophthalmic Axial Measurements Storage SOP Class");
                    _MediaStorageSOPClasses.Add(INTRAOCULAR_LENS_CALCULATIONS_STORAGE_SOP_CLASS, "Intraocular Lens Calculations Storage SOP Class");
                    _MediaStorageSOPClasses.Add(MACULAR_GRID_THICKNESS_AND_VOLUME_REPORT_SOP_CLASS, "Macular Grid Thickness and Volume Report SOP Class");
                    _MediaStorageSOPClasses.Add(OPHTHALMIC_VISUAL_FIELD_STATIC_PERIMETRY_MEASUREMENTS_STORAGE_SOP_CLASS, "Ophthalmic Visual Field Static Perimetry Measurements Storage SOP Class");
                    _MediaStorageSOPClasses.Add(OPHTHALMIC_THICKNESS_MAP_STORAGE, "Ophthalmic Thickness Map Storage SOP Class");
                    _MediaStorageSOPClasses.Add(CORNEAL_TOPOGRAPHY_MAP_STORAGE, "Corneal Topography Map Storage SOP Class");
                    _MediaStorageSOPClasses.Add(BASIC_TEXT_SR_SOP_CLASS, "Basic Text SR SOP Class");
                    _MediaStorageSOPClasses.Add(ENHANCED_SR_SOP_CLASS, "Enhanced SR SOP Class");
                    _MediaStorageSOPClasses.Add(COMPREHENSIVE_SR_SOP_CLASS, "Comprehensive SR SOP Class");
                    _MediaStorageSOPClasses.Add(COMPREHENSIVE_3D_SR_STORAGE, "Comprehensive 3D SR Storage SOP Class");
                    _MediaStorageSOPClasses.Add(EXTENSIBLE_SR_STORAGE, "Extensible SR Storage SOP Class");
                    _MediaStorageSOPClasses.Add(PROCEDURE_LOG_SOP_CLASS, "Procedure Log SOP Class");
                    _MediaStorageSOPClasses.Add(MAMMOGRAPHY_CAD_SR_SOP_CLASS, "Mammography CAD SR SOP Class");
                    // KEY_OBJECT_SELECTION_SOP_CLASS is the one name of its pair added here. Its
                    // key also answers lookups for SR_IOD_KEY_OBJECT_SELECTION_SOP_CLASS, which
                    // holds the same string.
                    _MediaStorageSOPClasses.Add(KEY_OBJECT_SELECTION_SOP_CLASS, "Key Object Selection SOP Class");
                    _MediaStorageSOPClasses.Add(CHEST_CAD_SR_SOP_CLASS, "Chest CAD SR SOP Class");
                    _MediaStorageSOPClasses.Add(XRAY_RADIATION_DOSE_SR_SOP_CLASS, "X-Ray Radiation Dose SR SOP Class");
                    _MediaStorageSOPClasses.Add(RADIOPHARMACEUTICAL_RADIATION_DOSE_SR_STORAGE, "Radiopharmaceutical Radiation Dose SR Storage SOP Class");
                    _MediaStorageSOPClasses.Add(COLON_CAD_SR_SOP_CLASS, "Colon CAD SR SOP Class");
                    _MediaStorageSOPClasses.Add(IMPLANTATION_PLAN_SR_DOCUMENT_STORAGE_SOP_CLASS, "Implantation Plan SR Document Storage SOP Class");
                    _MediaStorageSOPClasses.Add(ACQUISITION_CONTEXT_SR_STORAGE, "Acquisition Context SR Storage SOP Class");
                    _MediaStorageSOPClasses.Add(SIMPLIFIED_ADULT_ECHO_SR_STORAGE, "Simplified Adult Echo SR Storage SOP Class");
                    _MediaStorageSOPClasses.Add(PATIENT_RADIATION_DOSE_SR_STORAGE, "Patient Radiation Dose SR Storage SOP Class");
                    _MediaStorageSOPClasses.Add(PLANNED_IMAGING_AGENT_ADMINISTRATION_SR_STORAGE, "Planned Imaging Agent Administration SR Storage SOP Class");
                    _MediaStorageSOPClasses.Add(PERFORMED_IMAGING_AGENT_ADMINISTRATION_SR_STORAGE, "Performed Imaging Agent Administration SR Storage SOP Class");
                    _MediaStorageSOPClasses.Add(ENHANCED_XRAY_RADIATION_DOSE_SR_STORAGE, "Enhanced X-Ray Radiation Dose SR Storage SOP Class");
                    _MediaStorageSOPClasses.Add(CONTENT_ASSESSMENT_RESULTS_STORAGE, "Content Assessment Results Storage SOP Class");
                    _MediaStorageSOPClasses.Add(MICROSCOPY_BULK_SIMPLE_ANNOTATIONS_STORAGE, "Microscopy Bulk Simple Annotations Storage SOP Class");
                    _MediaStorageSOPClasses.Add(ENCAPSULATED_PDF_STORAGE_SOP_CLASS, "Encapsulated PDF Storage SOP Class");
                    _MediaStorageSOPClasses.Add(ENCAPSULATED_CDA_STORAGE_SOP_CLASS, "Encapsulated CDA Storage SOP Class");
                    _MediaStorageSOPClasses.Add(ENCAPSULATED_STL_STORAGE_SOP_CLASS, "Encapsulated STL Storage SOP Class");
                    _MediaStorageSOPClasses.Add(ENCAPSULATED_OBJ_STORAGE_SOP_CLASS, "Encapsulated OBJ Storage SOP Class");
                    _MediaStorageSOPClasses.Add(ENCAPSULATED_MTL_STORAGE_SOP_CLASS, "Encapsulated MTL Storage SOP Class");
                    _MediaStorageSOPClasses.Add(POSITRON_EMISSION_TOMOGRAPHY_IMAGE_STORAGE_SOP_CLASS, "Positron Emission Tomography Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(ENHANCED_PET_IMAGE_STORAGE_SOP_CLASS, "Enhanced PET Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(LEGACY_CONVERTED_ENHANCED_PET_IMAGE_STORAGE_SOP_CLASS, "Legacy Converted Enhanced PET Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(BASIC_STRUCTURED_DISPLAY_STORAGE_SOP_CLASS, "Basic Structured Display Storage SOP Class");
                    _MediaStorageSOPClasses.Add(CT_PERFORMED_PROCEDURE_PROTOCOL_STORAGE, "CT Performed Procedure Protocol Storage SOP Class");
                    _MediaStorageSOPClasses.Add(XA_PERFORMED_PROCEDURE_PROTOCOL_STORAGE, "XA Performed Procedure Protocol Storage SOP Class");
                    _MediaStorageSOPClasses.Add(RT_IMAGE_STORAGE_SOP_CLASS, "RT Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(RT_DOSE_STORAGE_SOP_CLASS, "RT Dose Storage SOP Class");
                    _MediaStorageSOPClasses.Add(RT_STRUCTURE_SET_STORAGE_SOP_CLASS, "RT Structure Set Storage SOP Class");
                    _MediaStorageSOPClasses.Add(RT_BEAMS_TREATMENT_RECORD_STORAGE_SOP_CLASS, "RT Beams Treatment Record Storage SOP Class");
                    _MediaStorageSOPClasses.Add(RT_PLAN_STORAGE_SOP_CLASS, "RT Plan Storage SOP Class");
                    _MediaStorageSOPClasses.Add(RT_BRACHY_TREATMENT_RECORD_STORAGE_SOP_CLASS, "RT Brachy Treatment Record Storage SOP Class");
                    _MediaStorageSOPClasses.Add(RT_TREATMENT_SUMMARY_RECORD_STORAGE_SOP_CLASS, "RT Treatment Summary Record Storage SOP Class");
                    _MediaStorageSOPClasses.Add(RT_ION_PLAN_STORAGE_SOP_CLASS, "RT Ion Plan Storage SOP Class");
                    _MediaStorageSOPClasses.Add(RT_ION_BEAMS_TREATMENT_RECORD_STORAGE_SOP_CLASS, "RT Ion Beams Treatment Record Storage SOP Class");
                    _MediaStorageSOPClasses.Add(RT_PHYSICIAN_INTENT_STORAGE, "RT Physician Intent Storage SOP Class");
                    _MediaStorageSOPClasses.Add(RT_SEGMENT_ANNOTATION_STORAGE, "RT Segment Annotation Storage SOP Class");
                    _MediaStorageSOPClasses.Add(RT_RADIATION_SET_STORAGE, "RT Radiation Set Storage SOP Class");
                    _MediaStorageSOPClasses.Add(CARM_PHOTONELECTRON_RADIATION_STORAGE, "C-Arm Photon-Electron Radiation Storage SOP Class");
                    _MediaStorageSOPClasses.Add(TOMOTHERAPEUTIC_RADIATION_STORAGE, "Tomotherapeutic Radiation Storage SOP Class");
                    _MediaStorageSOPClasses.Add(ROBOTICARM_RADIATION_STORAGE, "Robotic-Arm Radiation Storage SOP Class");
                    _MediaStorageSOPClasses.Add(RT_RADIATION_RECORD_SET_STORAGE, "RT Radiation Record Set Storage SOP Class");
                    _MediaStorageSOPClasses.Add(RT_RADIATION_SALVAGE_RECORD_STORAGE, "RT Radiation Salvage Record Storage SOP Class");
                    _MediaStorageSOPClasses.Add(TOMOTHERAPEUTIC_RADIATION_RECORD_STORAGE, "Tomotherapeutic Radiation Record Storage SOP Class");
                    _MediaStorageSOPClasses.Add(CARM_PHOTONELECTRON_RADIATION_RECORD_STORAGE, "C-Arm Photon-Electron Radiation Record Storage SOP Class");
                    _MediaStorageSOPClasses.Add(ROBOTIC_RADIATION_RECORD_STORAGE, "Robotic Radiation Record Storage SOP Class");
                    _MediaStorageSOPClasses.Add(RT_RADIATION_SET_DELIVERY_INSTRUCTION_STORAGE, "RT Radiation Set Delivery Instruction Storage SOP Class");
                    _MediaStorageSOPClasses.Add(RT_TREATMENT_PREPARATION_STORAGE, "RT Treatment Preparation Storage SOP Class");
                    _MediaStorageSOPClasses.Add(ENHANCED_RT_IMAGE_STORAGE, "Enhanced RT Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(ENHANCED_CONTINUOUS_RT_IMAGE_STORAGE, "Enhanced Continuous RT Image Storage SOP Class");
                    _MediaStorageSOPClasses.Add(RT_PATIENT_POSITION_ACQUISITION_INSTRUCTION_STORAGE, "RT Patient Position Acquisition Instruction Storage SOP Class");
                    _MediaStorageSOPClasses.Add(RT_BEAMS_DELIVERY_INSTRUCTION_STORAGE_SOP_CLASS, "RT Beams Delivery Instruction Storage SOP Class");
                    _MediaStorageSOPClasses.Add(RT_BRACHY_APPLICATION_SETUP_DELIVERY_INSTRUCTION_STORAGE, "RT Brachy Application Setup Delivery Instruction Storage  SOP Class");
                    _MediaStorageSOPClasses.Add(GENERIC_IMPLANT_TEMPLATE_STORAGE_SOP_CLASS, "Generic Implant Template Storage SOP Class");
                    _MediaStorageSOPClasses.Add(IMPLANT_ASSEMBLY_TEMPLATE_STORAGE_SOP_CLASS, "Implant Assembly Template Storage SOP Class");
                    _MediaStorageSOPClasses.Add(IMPLANT_TEMPLATE_GROUP_STORAGE_SOP_CLASS, "Implant Template Group Storage SOP Class");
                    // The DICOMDIR class is registered here alongside the image and document
                    // storage classes, so GetUIDDescription returns "Media Storage Directory
                    // Storage SOP Class" for 1.2.840.10008.1.3.10.
                    _MediaStorageSOPClasses.Add(MEDIA_STORAGE_DIRECTORY_STORAGE_SOP_CLASS, "Media Storage Directory Storage SOP Class");
                    _MediaStorageSOPClasses.Add(HANGING_PROTOCOL_STORAGE_SOP_CLASS, "Hanging Protocol Storage SOP Class");
                    _MediaStorageSOPClasses.Add(COLOR_PALETTE_STORAGE_SOP_CLASS, "Color Palette Storage SOP Class");
                    _MediaStorageSOPClasses.Add(CT_DEFINED_PROCEDURE_PROTOCOL_STORAGE, "CT Defined Procedure Protocol Storage SOP Class");
                    _MediaStorageSOPClasses.Add(PROTOCOL_APPROVAL_STORAGE, "Protocol Approval Storage SOP Class");
                    _MediaStorageSOPClasses.Add(XA_DEFINED_PROCEDURE_PROTOCOL_STORAGE, "XA Defined Procedure Protocol Storage SOP Class");
                    _MediaStorageSOPClasses.Add(INVENTORY_STORAGE, "Inventory Storage SOP Class");
                }

                // Returns the cached media table, which stays in memory for the life of the
                // process once built.
                return _MediaStorageSOPClasses;
            }
        }
        /// <summary>
        /// Finds SOP Class or Transfer Syntax UID description
        /// </summary>
        /// <param name="theUID">well-known UID that needs to be found</param>
        /// <returns>descriptions. If not found an empty string will be returned</returns>
        public static string GetUIDDescription(string theUID)
        {
            // Searches Constants, then MediaStorageSOPClasses, then ServiceStorageSOPClasses, then
            // TransferSyntaxes, and returns the first hit. As filled, no UID sits in two tables,
            // so the order affects only how many tables are searched and built. Tracing
            // "1.2.840.10008.1.2": it misses the first three tables and returns "Implicit VR
            // Little Endian Transfer Syntax" from the fourth. A null argument reaches
            // SortedList.Contains, which throws ArgumentNullException.
            if (Constants.Contains(theUID))
                return Constants[theUID].ToString();
            // Reading this property builds the media table on first use. The first lookup that
            // gets past Constants therefore pays for filling the largest table, even when the UID
            // turns out to be a transfer syntax.
            if (MediaStorageSOPClasses.Contains(theUID))
                return MediaStorageSOPClasses[theUID].ToString();
            // Contains followed by the indexer searches for the key twice. Values are stored as
            // object, hence the ToString call, which returns the stored string unchanged.
            if (ServiceStorageSOPClasses.Contains(theUID))
                return ServiceStorageSOPClasses[theUID].ToString();
            // Transfer syntaxes come last. A transfer syntax UID therefore causes all four tables
            // to be built and searched on a first call, which is also what happens for any UID
            // that no table holds.
            if (TransferSyntaxes.Contains(theUID))
                return TransferSyntaxes[theUID].ToString();

            // Unknown UIDs, and declared constants that no table registers, such as
            // STORAGE_COMMITMENT_PUSH_MODEL_SOP_INSTANCE, end here with an empty string rather
            // than an exception. Callers that need to tell a miss from a hit must test for that
            // empty result.
            return "";
        }
        #endregion

        /// <summary>
        /// Determines whether meta SOP class is actually contains SOP Class
        /// </summary>
        /// <param name="theMetaSOPClassUID">Meta SOP Class UID</param>
        /// <param name="theSOPClassUID">SOP Class UID</param>
        /// <returns>true if meta SOP class contains SOP class, false otherwise</returns>
        /// <remarks>this method is necessary as some acses may implement only meta SOP classes, and do not mention SOP classes at all.
        /// Meaning that the device will not support SOP class, but only meta SOP class</remarks>
        public static bool MetaSOPClassContainsSOPClass(string theMetaSOPClassUID, string theSOPClassUID)
        {
            // Matches the meta UID against the two print management meta classes using C# string
            // switch semantics, which compare ordinally. A null meta UID, any other meta UID, or a
            // plain SOP class UID in the first argument matches no case and falls through to
            // false.
            switch (theMetaSOPClassUID)
            {
                // The grayscale meta class accepts film session, film box, printer and the
                // grayscale image box. For example, passing
                // BASIC_GRAYSCALE_PRINT_MANAGEMENT_META_SOP_CLASS with "1.2.840.10008.5.1.1.4"
                // returns true, while the same meta class with the color image box
                // "1.2.840.10008.5.1.1.4.1" returns false.
                case BASIC_GRAYSCALE_PRINT_MANAGEMENT_META_SOP_CLASS:
                    {
                        // String == is ordinal equality and returns false against null, so a null
                        // second argument never throws and simply yields false.
                        if (theSOPClassUID == BASIC_FILM_SESSION_SOP_CLASS ||
                            theSOPClassUID == BASIC_FILM_BOX_SOP_CLASS ||
                            theSOPClassUID == PRINTER_SOP_CLASS ||
                            theSOPClassUID == BASIC_GRAYSCALE_IMAGE_BOX_SOP_CLASS)
                            return true;
                        // Leaving the case with break, rather than returning here, sends every
                        // non-member to the single return false at the end.
                        break;
                    }
                // The color meta class accepts the same film session, film box and printer classes
                // but swaps in the color image box. The two cases differ only in which image box
                // class is a member.
                case BASIC_COLOR_PRINT_MANAGEMENT_META_SOP_CLASS:
                    {
                        if (theSOPClassUID == BASIC_FILM_SESSION_SOP_CLASS ||
                            theSOPClassUID == BASIC_FILM_BOX_SOP_CLASS ||
                            theSOPClassUID == PRINTER_SOP_CLASS ||
                            theSOPClassUID == BASIC_COLOR_IMAGE_BOX_SOP_CLASS)
                            return true;
                        break;
                    }
            }
            // This is also reached when a meta class is passed as its own member.
            // MetaSOPClassContainsSOPClass(BASIC_COLOR_PRINT_MANAGEMENT_META_SOP_CLASS,
            // BASIC_COLOR_PRINT_MANAGEMENT_META_SOP_CLASS) is false, because neither case lists
            // the meta class itself.
            return false;
        }

        /// <summary>
        /// DICOM Files Media Application Profiles
        /// </summary>
        public enum MediaStorageApplicationProfiles
        {
            /// <summary>
            /// General Purpose CD-R interchange; its implicit value is 0, which is also the default
            /// of an uninitialised field of this type.
            /// </summary>
            STD_GEN,

            /// <summary>General Purpose DVD interchange with JPEG (STD-GEN-DVD-JPEG).</summary>
            STD_GEN_DVD_JPEG,

            /// <summary>Name callers use for the general purpose DVD profile, STD_GEN_DVD_JPEG.</summary>
            GeneralPurposeDVDMedia = STD_GEN_DVD_JPEG
        }

        /// <summary>
        /// Query/Retrieve Service Class DIMSE retreive and query levels
        /// </summary>
        public enum QueryRetrieveLevel
        {
            /// <summary>
            /// Values follow declaration order: PATIENT = 0, STUDY = 1, SERIES = 2, IMAGE = 3.
            /// Inserting or reordering members renumbers everything after them. ToString gives the
            /// upper-case names, which match the spellings DICOM uses for the Query/Retrieve Level
            /// attribute.
            /// </summary>
            PATIENT, STUDY, SERIES, IMAGE
        }

        #region private members
        /// <summary>
        /// Backing field for Constants. It stays null until that property is first read, and being
        /// static, it is shared by every caller in the process.
        /// </summary>
        private static System.Collections.SortedList _Constants = null;
        /// <summary>
        /// Backing field for TransferSyntaxes, filled on the first read of that property and kept
        /// afterwards.
        /// </summary>
        private static System.Collections.SortedList _TransferSyntaxes = null;
        /// <summary>
        /// Backing field for ServiceStorageSOPClasses, filled on the first read of that property
        /// and kept afterwards.
        /// </summary>
        private static System.Collections.SortedList _ServiceStorageSOPClasses = null;
        /// <summary>
        /// Backing field for MediaStorageSOPClasses, the largest table. It is filled the first time
        /// a lookup reaches that property.
        /// </summary>
        private static System.Collections.SortedList _MediaStorageSOPClasses = null;
        #endregion
        #region internal constants
        //   These are well-known event type ids returned in DICOM Storage Commitment messages
        public const int STORAGE_COMMITMENT_REQUEST_ACTION_TYPE_ID = 1;
        /// <summary>
        /// Event type 1 reports the commitment request as successful. It shares the number 1 with
        /// the request action type id above, so code must pick the constant by message kind, not by
        /// value.
        /// </summary>
        public const int STORAGE_COMMITMENT_REQUEST_SUCCESSFUL_EVENT_TYPE_ID = 1;
        /// <summary>
        /// Event type 2 reports a completed commitment in which failures exist. Like the other
        /// public consts, these integers are copied into calling assemblies at compile time.
        /// </summary>
        public const int STORAGE_COMMITMENT_REQUEST_COMPLETE_FAILURES_EXISTS_EVENT_TYPE_ID = 2;
        #endregion
    }
}
